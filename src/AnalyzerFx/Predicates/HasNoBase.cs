/*
 * Decides whether a class derives directly from System.Object by delegating to an inner HasBase
 * predicate for object and taking over its result cache.
 */
using AnalyzerFx.Types;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.FindSymbols;
using Microsoft.CodeAnalysis.Host;
using Microsoft.CodeAnalysis.Text;
using System.Linq;

namespace AnalyzerFx.Predicates
{
    /// <summary>
    /// Checks if a class has the default base class (System.Object). Same as having no other base class.
    /// </summary>
    public class HasNoBase : PredicateBase
    {
        private HasBase hasBaseTypeObject = new HasBase(new CSharpType(typeof(object)));

        /// <summary>
        /// The inner predicate keeps its own context, so setting Context must forward the value, or
        /// the inner Evaluate fails for lack of one.
        /// </summary>
        public override Compilation Context
        {
            set
            {
                base.Context = value;
                hasBaseTypeObject.Context = value;
            }
        }

        public override string Condition => "Directly inherits from the System.Object class (has no base class)";

        protected override bool ExecuteEvaluate(SyntaxNode subject)
        {
            var result = hasBaseTypeObject.Evaluate(subject);
            // The cache object is shared with the inner predicate, not copied.
            Cache = hasBaseTypeObject.Cache;
            return result;
        }
    }
}
