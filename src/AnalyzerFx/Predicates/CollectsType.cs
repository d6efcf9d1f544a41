/*
 * Decides whether a class declares a field or property whose type IsCollectionOfType reports as a
 * collection of the stored TypeProxy. Fields are checked before properties, and the first match
 * returns true. Only members written directly in this class declaration are examined, and only
 * Cache.Name is recorded.
 */
using AnalyzerFx.Extensions;
using AnalyzerFx.Types;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.Linq;

namespace AnalyzerFx.Predicates
{
    /// <summary>
    /// Collection or array.
    /// </summary>
    public class CollectsType : PredicateBase
    {
        private TypeProxy type;

        public CollectsType(TypeProxy proxy) 
        {
            type = proxy;
        }

        public override string Condition => string.Format("Contains a collection member of type {0}.", type.ToString());

        protected override bool ExecuteEvaluate(SyntaxNode subject)
        {
            // The cast throws for any node that is not a class declaration, and Evaluate in the
            // base class turns that into an EvaluationException or false.
            var ClassSyntax = (ClassDeclarationSyntax)subject;
            this.Cache.Name = ClassSyntax.Identifier.ToString();
            // A declaration like int a, b; yields two declarators, and each is resolved to its own
            // field symbol.
            foreach (var VariableSyntax in ClassSyntax.ChildNodes().OfType<FieldDeclarationSyntax>().SelectMany(field => field.DescendantNodes().OfType<VariableDeclaratorSyntax>()))
            {
                var field = Context.GetSemanticModel(VariableSyntax.SyntaxTree).GetDeclaredSymbol(VariableSyntax) as IFieldSymbol;
                if (field.Type.IsCollectionOfType(type))
                {
                    return true;
                }
            }
            foreach (var propertySyntax in ClassSyntax.ChildNodes().OfType<PropertyDeclarationSyntax>())
            {
                var property = Context.GetSemanticModel(propertySyntax.SyntaxTree).GetDeclaredSymbol(propertySyntax);
                if (property.Type.IsCollectionOfType(type))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
