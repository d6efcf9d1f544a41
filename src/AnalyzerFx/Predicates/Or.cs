/*
 * Combines two predicates so that either may hold, sharing one compilation context. The cache of
 * whichever operand matched becomes this predicate's cache.
 */
using Microsoft.CodeAnalysis;
using System;

namespace AnalyzerFx.Predicates
{
    public class Or : PredicateBase
    {
        private Predicate left, right;

        public Or(Predicate left, Predicate right)
        {
            this.left = left;
            this.right = right;
        }

        public override Compilation Context
        {
            set
            {
                base.Context = value;
                left.Context = value;
                right.Context = value;
            }
        }

        public override string Condition => $"{left.Condition} or {right.Condition}";

        protected override bool ExecuteEvaluate(SyntaxNode subject)
        {
            // Left is tried first and wins: when both would match, right is never evaluated and
            // its cache is not used. On no match, Cache is left as it was.
            if (left.Evaluate(subject))
            {
                Cache = left.Cache;
                return true;
            }
            if (right.Evaluate(subject))
            {
                Cache = right.Cache;
                return true;
            }

            return false;
        }
    }
}
