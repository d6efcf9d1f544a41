/*
 * Decides whether a class overrides every abstract method that the given template methods call on
 * their own declaring type. The template methods and the class can lie in different syntax trees,
 * so each is resolved with its own semantic model. An empty group yields true.
 */
using AnalyzerFx.Analyzer;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.Collections.Generic;
using System.Linq;

namespace AnalyzerFx.Predicates
{
    /// <summary>
    /// Checks if a class overrides abstract methods used in the template method of its base
    /// </summary>
    public class CompletesTemplateMethod : PredicateBase
    {
        private IEnumerable<MethodDeclarationSyntax> templateMethods;

        public CompletesTemplateMethod(Analyzer.Group group)
        {
            // Select is deferred, so these casts run again each time templateMethods is
            // enumerated.
            templateMethods = group.Nodes.Select(node => node as MethodDeclarationSyntax);
        }

        public override string Condition
        {
            get
            {
                return "Completes the template method of its base";
            }
        }

        protected override bool ExecuteEvaluate(SyntaxNode subject)
        {
            var model = Context.GetSemanticModel(subject.SyntaxTree);
            var classSyntax = (ClassDeclarationSyntax)subject;
            var classSymbol = model.GetDeclaredSymbol(classSyntax);
            var candidateOverrides = classSyntax.Members.Select(method =>
            model.GetDeclaredSymbol(method) as IMethodSymbol);
            Cache.Name = classSymbol.Name;
            Cache.QualifiedName = classSymbol.ToString();
            return templateMethods.All(templateMethodSyntax =>
            {
                var baseModel = Context.GetSemanticModel(templateMethodSyntax.SyntaxTree);
                var templateMethodSymbol = baseModel.GetDeclaredSymbol(templateMethodSyntax);
                return templateMethodSyntax.DescendantNodes().OfType<InvocationExpressionSyntax>().All(call =>
                {
                    var invokedMethod = baseModel.GetSymbolInfo(call).Symbol as IMethodSymbol;
                    // A call passes if it is unresolved or not abstract, if it belongs to another
                    // type, or if a method of this class overrides it. Non-method members resolve
                    // to null and are skipped. Comparing OriginalDefinition lets overrides of a
                    // generic base match. Example: Run calls abstract Step1 and Step2 and the
                    // class overrides only Step1, so the result is false.
                    return invokedMethod?.IsAbstract != true || 
                        invokedMethod.ContainingType != templateMethodSymbol.ContainingType ||
                        candidateOverrides.Any(@override => @override != null && @override.OverriddenMethod?.OriginalDefinition == invokedMethod.OriginalDefinition);
                });
            });
        }
    }
}
