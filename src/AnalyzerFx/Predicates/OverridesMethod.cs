/*
 * Checks whether a class declares a method that directly overrides one given base method,
 * resolving both declarations to symbols in their own trees.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System;
using System.Linq;

namespace AnalyzerFx.Predicates
{
    public class OverridesMethod : PredicateBase
    {
        private MethodDeclarationSyntax baseMethod;

        public OverridesMethod(SyntaxNode node)
        {
            // Anything other than a method declaration is rejected up front.
            if (node is MethodDeclarationSyntax == false)
                throw new Exception($"Expected {nameof(MethodDeclarationSyntax)} but got {node.GetType().ToString()}");

            this.baseMethod = node as MethodDeclarationSyntax;
        }

        public override string Condition => $"Overrides the {baseMethod.Identifier} method of the base class";

        protected override bool ExecuteEvaluate(SyntaxNode subject)
        {
            var node = (ClassDeclarationSyntax)subject;
            Cache.Name = node.Identifier.ToString();
            // Methods of nested classes are included, since DescendantNodes walks into them.
            var methods = node.DescendantNodes().OfType<MethodDeclarationSyntax>();

            SemanticModel nodeSemanticModel = null;
            foreach (var method in methods )
            {
                if (nodeSemanticModel == null)
                    nodeSemanticModel = Context.GetSemanticModel(subject.SyntaxTree);

                var overriddenMethod = nodeSemanticModel.GetDeclaredSymbol(method);

                if (overriddenMethod.IsOverride)
                {
                    // The base symbol is resolved again for each overriding method found, so the
                    // base declaration must belong to a tree in the same compilation.
                    var baseMethodSymbol = Context.GetSemanticModel(baseMethod.SyntaxTree)
                        .GetDeclaredSymbol(baseMethod);

                    // Only the directly overridden method is compared: a base of A.M matches B's
                    // override of it, but not C's override of B.M.
                    if (overriddenMethod.OverriddenMethod == baseMethodSymbol)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
