/*
 * Tests whether the symbol declared by a syntax node is a type matching a TypeProxy, and records
 * the symbol's simple and qualified names in the cache.
 */
using Microsoft.CodeAnalysis;

namespace AnalyzerFx.Predicates
{
    public class IsType : PredicateBase
    {
        AnalyzerFx.Types.TypeProxy proxy;
        public IsType(Types.TypeProxy proxy)
        {
            this.proxy = proxy;
        }

        public override string Condition => $"Is type {proxy}";

        protected override bool ExecuteEvaluate(SyntaxNode subject)
        {
            var symbol = Context.GetSemanticModel(subject.SyntaxTree)
                .GetDeclaredSymbol(subject);

            // Names are stored before the type test, so they are set even when the result is
            // false.
            Cache.Name = symbol.Name;
            Cache.QualifiedName = symbol.OriginalDefinition.ToString();

            if (symbol is ITypeSymbol && proxy.Matches(symbol as ITypeSymbol))
                return true;

            return false;
        }
    }
}
