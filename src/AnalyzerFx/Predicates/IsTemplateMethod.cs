/*
 * Decides whether a method declaration calls at least one abstract method of its own containing
 * type, and records the method's names in Cache.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.Linq;

namespace AnalyzerFx.Predicates
{
    /// <summary>
    /// Checks if a method is a template method, i.e. calls abstract methods from its own class
    /// </summary>
    public class IsTemplateMethod : PredicateBase
    {
        public override string Condition
        {
            get
            {
                return "Template method";
            }
        }

        protected override bool ExecuteEvaluate(SyntaxNode subject)
        {
            var methodSyntax = (MethodDeclarationSyntax)subject;
            var model = Context.GetSemanticModel(methodSyntax.SyntaxTree);
            var method = model.GetDeclaredSymbol(methodSyntax);
            Cache.Name = method.Name;
            Cache.QualifiedName = method.ToString();
            return methodSyntax.DescendantNodes().OfType<InvocationExpressionSyntax>().Any(call =>
            {
                var invokedMethod = model.GetSymbolInfo(call).Symbol as IMethodSymbol;
                // Calls that do not resolve to a single method are skipped. Abstract methods
                // inherited from a base type do not count, because ContainingType must equal the
                // method's own type.
                return invokedMethod?.IsAbstract == true && invokedMethod.ContainingType == method.ContainingType;
            });
        }
    }
}
