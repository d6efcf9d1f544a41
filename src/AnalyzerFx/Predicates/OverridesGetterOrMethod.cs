/*
 * Chooses between OverridesGetter and OverridesMethod at construction, by the kind of the base
 * node. It then forwards context, condition text and evaluation to the one chosen.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System;

namespace AnalyzerFx.Predicates
{
    public class OverridesGetterOrMethod : PredicateBase
    {
        private OverridesMethod? overridesMethod;
        private OverridesGetter? overridesGetter;
        /// <summary>
        /// Exactly one inner predicate is set; any other node kind throws here.
        /// </summary>
        public OverridesGetterOrMethod(SyntaxNode node)
        {
            if (node is PropertyDeclarationSyntax)
            {
                overridesGetter = new OverridesGetter(node);
                return;
            }
            if (node is MethodDeclarationSyntax)
            {
                overridesMethod = new OverridesMethod(node);
                return;
            }
            throw new Exception($"Expected {nameof(PropertyDeclarationSyntax)} or {nameof(MethodDeclarationSyntax)} but got {node.GetType().ToString()}");
        }

        /// <summary>
        /// Only the chosen inner predicate exists, so only it receives the compilation.
        /// </summary>
        public override Compilation Context {
            set
            {
                base.Context = value;
                if (overridesMethod != null)
                    overridesMethod.Context = value;
                if (overridesGetter != null)
                    overridesGetter.Context = value;
            }
        }

        public override string? Condition => overridesMethod?.Condition ?? overridesGetter?.Condition;


        protected override bool ExecuteEvaluate(SyntaxNode subject)
        {
            // The method check is tried first, though the two are never set together; a false from
            // either is returned as is.
            if (overridesMethod != null)
                return overridesMethod.Evaluate(subject);
            return overridesGetter?.Evaluate(subject) ?? false;
        }
    }
}
