/*
 * Base for all predicates. Subclasses implement ExecuteEvaluate and fill Cache with the subject's
 * names. Evaluate checks that a Compilation has been set and turns any exception into false or an
 * EvaluationException, depending on SafeEvaluationOn.
 */
using Microsoft.CodeAnalysis;
using System;

namespace AnalyzerFx.Predicates
{
    /// <summary>
    /// Common base of predicates evaluated against syntax nodes within a compilation.
    /// </summary>
    public abstract class PredicateBase : Predicate
    {
        private Compilation context;
        private ResultCache cache = new ResultCache();

        public abstract string Condition { get; }

        protected abstract bool ExecuteEvaluate(SyntaxNode subject);

        public virtual Compilation Context
        {
            // The property is virtual, so a derived predicate can pass the value on, for example
            // to inner predicates.
            internal get => context;
            set => context = value;
        }

        /// <summary>
        /// Each instance has one cache, and evaluating another subject overwrites its fields.
        /// </summary>
        public ResultCache Cache
        {
            get => cache;
            internal set => cache = value;
        }

        public bool SafeEvaluationOn { get; set; }

        public bool Evaluate(SyntaxNode subject)
        {
            try
            {
                if (Context == null)
                {
                    throw new InvalidOperationException("Predicate is being evaluated without context!");
                }
                return ExecuteEvaluate(subject);
            }
            catch (Exception exception)
            {
                if (SafeEvaluationOn)
                {
                    return false;
                }
                throw new EvaluationException(exception);
            }
        }
    }
}
