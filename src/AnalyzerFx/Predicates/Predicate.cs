/*
 * Node test contract: callers set Context, then Evaluate nodes, reading Condition and Cache.
 */
using Microsoft.CodeAnalysis;

namespace AnalyzerFx.Predicates
{
    public interface Predicate
    {
        Compilation Context { set; }

        string Condition { get; }

        bool Evaluate(SyntaxNode subject);

        ResultCache Cache { get; }
    }
}
