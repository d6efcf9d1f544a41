/*
 * Combines two predicates so that both must hold for a subject. Both share one compilation
 * context, and their caches are merged on success.
 */
using Microsoft.CodeAnalysis;
using System;

namespace AnalyzerFx.Predicates
{
    public class And : PredicateBase
    {
        private Predicate left, right;

        public And(Predicate left, Predicate right)
        {
            this.left = left;
            this.right = right;
        }

        public override Compilation Context
        {
            set
            {
                // Forwarding keeps both operands on the same compilation as this node.
                base.Context = value;
                left.Context = value;
                right.Context = value;
            }
        }

        public override string Condition => $"{left.Condition} and {right.Condition}";

        protected override bool ExecuteEvaluate(SyntaxNode subject)
        {
            // && short-circuits: right is not evaluated when left fails, and Cache is only
            // replaced when both pass.
            if (left.Evaluate(subject) && right.Evaluate(subject))
            {
                Cache = ResultCache.Merge(left.Cache, right.Cache);
                return true;
            }

            return false;
        }
    }
}
