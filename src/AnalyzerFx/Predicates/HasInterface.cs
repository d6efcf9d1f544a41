/*
 * Decides whether a class declaration lists an interface matching the stored TypeProxy, and
 * records the class's names in Cache.
 */
using AnalyzerFx.Types;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.FindSymbols;
using Microsoft.CodeAnalysis.Host;
using Microsoft.CodeAnalysis.Text;
using System.Linq;

namespace AnalyzerFx.Predicates
{
    /// <summary>
    /// Only checks if the declared interface matches the condition, not the real definition.
    /// </summary>
    public class HasInterface : PredicateBase
    {
        private TypeProxy type;

        public HasInterface(TypeProxy proxy)
        {
            type = proxy;
        }
        public override string Condition => $"Implements the {type} interface";
        protected override bool ExecuteEvaluate(SyntaxNode subject)
        {
            var classSyntax = (ClassDeclarationSyntax)subject;
            var classSymbol = Context.GetSemanticModel(classSyntax.SyntaxTree).GetDeclaredSymbol(classSyntax);
            Cache.Name = classSymbol.Name;
            // OriginalDefinition keeps type parameters in the name, so a generic class is reported
            // as its definition rather than as a constructed form.
            Cache.QualifiedName = classSymbol.OriginalDefinition.ToString();
            // Interfaces holds only those declared on this class, so an interface implemented
            // through a base class is not found.
            if (classSymbol.Interfaces.Any(i => type.Matches(i)))
            {
                return true;
            }
            return false;
        }
    }
}
