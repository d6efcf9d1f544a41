/*
 * Reports whether a declaration node resolves to an abstract symbol and records its names. A node
 * with no declared symbol throws, and Evaluate handles the exception.
 */
using AnalyzerFx.Types;
using Microsoft.CodeAnalysis;

namespace AnalyzerFx.Predicates
{
    /// <summary>
    /// Class, method or property is abstract
    /// </summary>
    public class IsAbstract : PredicateBase
    {
        public override string Condition => "Abstract";

        protected override bool ExecuteEvaluate(SyntaxNode subject)
        {
            var symbol = Context.GetSemanticModel(subject.SyntaxTree).GetDeclaredSymbol(subject);
            Cache.Name = symbol.Name;
            Cache.QualifiedName = symbol.OriginalDefinition.ToString();
            return symbol.IsAbstract;
        }
    }
}
