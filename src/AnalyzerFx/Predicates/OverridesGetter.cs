/*
 * Checks whether a class declares a property that directly overrides one given base property. Both
 * are compared as Roslyn symbols, each resolved from its own syntax tree.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System;
using System.Linq;

namespace AnalyzerFx.Predicates
{
    public class OverridesGetter : PredicateBase
    {
        private PropertyDeclarationSyntax baseProperty;

        public OverridesGetter(SyntaxNode node)
        {
            // Any node other than a property declaration is rejected at construction.
            if (node is PropertyDeclarationSyntax == false)
                throw new Exception($"Expected {nameof(PropertyDeclarationSyntax)} but got {node.GetType().ToString()}");

            this.baseProperty = node as PropertyDeclarationSyntax;
        }

        public override string Condition => $"Overrides the getter of the {baseProperty.Identifier} property of the base class";

        protected override bool ExecuteEvaluate(SyntaxNode subject)
        {
            var node = (ClassDeclarationSyntax)subject;
            Cache.Name = node.Identifier.ToString();
            // DescendantNodes also reaches properties of nested classes, so an override inside a
            // nested type counts for the outer class.
            var matchedProperties = node.DescendantNodes().OfType<PropertyDeclarationSyntax>();

            SemanticModel nodeSemanticModel = null;
            foreach (var property in matchedProperties)
            {
                // The model is fetched lazily, so a class with no properties never requests one.
                if (nodeSemanticModel == null)
                    nodeSemanticModel = Context.GetSemanticModel(subject.SyntaxTree);

                var overriddenProperty = nodeSemanticModel.GetDeclaredSymbol(property);

                if (overriddenProperty.IsOverride)
                {
                    var baseProp = Context.GetSemanticModel(baseProperty.SyntaxTree)
                        .GetDeclaredSymbol(baseProperty);

                    // OverriddenProperty is the immediately overridden member: if C overrides B.P,
                    // which overrides A.P, a base of A.P does not match C. Accessors are not
                    // inspected.
                    if (overriddenProperty.OverriddenProperty == baseProp)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
