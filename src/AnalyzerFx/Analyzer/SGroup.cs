/*
 * A lighter node set with no origin or filter history. The constructor copies the given nodes into
 * its own list, and Filter returns a new SGroup of the nodes the predicate accepts.
 */
using AnalyzerFx.Predicates;
using Microsoft.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;

namespace AnalyzerFx.Analyzer
{
    public class SGroup
    {
        public readonly List<SyntaxNode> Nodes;
        public int Count => Nodes.Count;
        public SGroup(IEnumerable<SyntaxNode> nodes)
        {
            Nodes = new List<SyntaxNode>(nodes);
        }
        public SGroup Filter(Predicate predicate)
        {
            return new SGroup(Nodes.Where(n => predicate.Evaluate(n)));
        }
    }
}
