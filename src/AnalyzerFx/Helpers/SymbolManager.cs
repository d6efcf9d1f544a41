using Microsoft.CodeAnalysis;
using System;
using System.Linq;

namespace AnalyzerFx.Helpers
{
    public static class SymbolManager
    {
        /// <summary>
        /// The loaded compilation whose symbols are looked up.
        /// </summary>
        public static Compilation Compilation { get; set; }

        /// <summary>
        /// Returns the method symbols declared by the TSyntax nodes of the compilation that the predicate accepts.
        /// </summary>
        public static IMethodSymbol[] GetSymbolsFor_BaseMethods<TSyntax>(Func<IMethodSymbol, bool> predicate) where TSyntax : SyntaxNode
        {
            return Compilation.SyntaxTrees
                .SelectMany(tree => tree.GetRoot().DescendantNodes().OfType<TSyntax>()
                    .Select(node => Compilation.GetSemanticModel(tree).GetDeclaredSymbol(node) as IMethodSymbol))
                .Where(symbol => symbol != null && predicate(symbol))
                .ToArray();
        }
    }
}
