/*
 * Reports whether the symbol a node declares is virtual, storing its names in the cache first.
 */
using Microsoft.CodeAnalysis;

namespace AnalyzerFx.Predicates
{
    public class IsVirtual : PredicateBase
    {
        public override string Condition => $"Virtual";

        protected override bool ExecuteEvaluate(SyntaxNode subject)
        {
            var symbol = Context.GetSemanticModel(subject.SyntaxTree)
                .GetDeclaredSymbol(subject);

            Cache.Name = symbol.Name;
            Cache.QualifiedName = symbol.OriginalDefinition.ToString();

            // Only the IsVirtual flag is read; IsOverride and IsAbstract are not consulted.
            return symbol.IsVirtual;
        }
    }
}
