/*
 * Decides whether the direct base type of a class declaration matches the stored TypeProxy. The
 * class's simple and qualified names are recorded in Cache before the check.
 */
using AnalyzerFx.Types;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.FindSymbols;
using Microsoft.CodeAnalysis.Host;
using Microsoft.CodeAnalysis.Text;

namespace AnalyzerFx.Predicates
{
    /// <summary>
    /// Checks if the declared or cast/created base type matches the condition.
    /// </summary>
    public class HasBase : PredicateBase
    {
        private TypeProxy type;

        public HasBase(TypeProxy proxy)
        {
            type = proxy;
        }
        public override string Condition => string.Format("Derived class of {0}", type);

        protected override bool ExecuteEvaluate(SyntaxNode subject)
        {
            var classSyntax = (ClassDeclarationSyntax)subject;
            var classSymbol = Context.GetSemanticModel(classSyntax.SyntaxTree).GetDeclaredSymbol(classSyntax);
            Cache.Name = classSymbol.Name;
            Cache.QualifiedName = classSymbol.ToString();
            // Only the immediate base is compared, so a class two levels below the target type
            // does not match.
            return type.Matches(classSymbol.BaseType) ? true : false;
        }
    }
}
