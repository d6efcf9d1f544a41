/*
 * Decides whether a class iterates over elements of a TypeProxy type. Each member is scanned for
 * three patterns in turn: a foreach whose declared element type matches; a for loop that indexes a
 * matching collection or calls a method returning the type; and a call to a method named ForEach
 * on, or taking, such a collection. The first hit ends the search with true.
 */
using AnalyzerFx.Extensions;
using AnalyzerFx.Types;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System.Linq;

namespace AnalyzerFx.Predicates
{
    public class LoopsCollection : PredicateBase
    {
        private TypeProxy type;
        public LoopsCollection(Types.TypeProxy proxy)
        {
            type = proxy;
        }

        public override string Condition => $"Iterates through a {type} collection";

        protected override bool ExecuteEvaluate(SyntaxNode subject)
        {
            // The cast throws for any subject that is not a class declaration.
            var node = (ClassDeclarationSyntax)subject;
            Cache.Name = node.Identifier.ToString();
            var semanticModel = Context.GetSemanticModel(node.SyntaxTree);

            foreach (var member in node.Members)
            {
                foreach (var foreachStatement in member.DescendantNodes().OfType<ForEachStatementSyntax>())
                {
                    // foreachStatement.Type is the loop variable's type, so foreach (Foo f in
                    // items) matches a Foo proxy whatever the declared type of items.
                    var symbolInfo = semanticModel.GetSymbolInfo(foreachStatement.Type);
                    var typeSymbol = symbolInfo.Symbol as ITypeSymbol;

                    if (type.Matches(typeSymbol))
                    {

                        return true;
                    }
                }
                
                foreach (var forStatement in member.DescendantNodes().OfType<ForStatementSyntax>())
                {
                    if (IsThereAccessWithinLoop(forStatement))
                        return true;
                }

                // Matched by name and by resolved symbol: a ForEach whose receiver, or any
                // parameter, is a collection of the type as judged by IsCollectionOfType.
                if (member.DescendantNodes().OfType<MemberAccessExpressionSyntax>()
                    .Any(n => n.Name.Identifier.Text == "ForEach" && semanticModel.GetSymbolInfo(n).Symbol is IMethodSymbol forEach &&
                        (forEach.ReceiverType.IsCollectionOfType(type) || forEach.Parameters.Any(p => p.Type.IsCollectionOfType(type)))))
                    return true;
            }

            return false;
        }

        private bool IsThereAccessWithinLoop(ForStatementSyntax loop)
        {
            return IsThereAccessThroughIndexing(loop) ||
                IsThereAccessThroughMethod(loop);
        }

        /// <summary>
        /// Only fields and properties count. items[i] matches when items is a field or property
        /// whose type is a collection of the proxy type; locals and parameters resolve to neither
        /// and are skipped.
        /// </summary>
        private bool IsThereAccessThroughIndexing(ForStatementSyntax loop)
        {
            var indexers = loop.DescendantNodes().OfType<ElementAccessExpressionSyntax>();
            var semanticModel = Context.GetSemanticModel(loop.SyntaxTree);

            foreach (var indexer in indexers)
            {
                var returned = indexer.Expression;
                var field = semanticModel.GetSymbolInfo(returned).Symbol as IFieldSymbol;
                if (field != null)
                    if (field.Type.IsCollectionOfType(type))
                        return true;

                var property = semanticModel.GetSymbolInfo(returned).Symbol as IPropertySymbol;
                if (property != null)
                    if (property.Type.IsCollectionOfType(type))
                        return true; 
            }

            return false;
        }

        /// <summary>
        /// Any invocation anywhere in the loop, header included, whose return type matches the
        /// proxy counts, even if the result is not a collection.
        /// </summary>
        private bool IsThereAccessThroughMethod(ForStatementSyntax loop)
        {
            var invocations = loop.DescendantNodes().OfType<InvocationExpressionSyntax>();
            var semanticModel = Context.GetSemanticModel(loop.SyntaxTree);

            foreach (var invocation in invocations)
            {
                var method = semanticModel.GetSymbolInfo(invocation).Symbol as IMethodSymbol;
                if (method != null && type.Matches(method.ReturnType))
                    return true;
            }

            return false;
        }
    }
}
