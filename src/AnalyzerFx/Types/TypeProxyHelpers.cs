/*
 * Resolves a type written in source to its symbol and tests it against a TypeProxy. It returns the
 * outcome together with a cache holding the type's names.
 */
using AnalyzerFx.Predicates;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis;

namespace AnalyzerFx.Types
{
    public static class TypeProxyHelpers
    {
        public static TypeCheckResult MatchProxyWithSyntax(TypeProxy proxy, TypeSyntax syntax, Compilation context)
        {
            var cache = new ResultCache();
            // A syntax that does not resolve to a type gives null here, and the next line then
            // throws.
            var typeSymbol = context.GetSemanticModel(syntax.SyntaxTree).GetSymbolInfo(syntax).Symbol as ITypeSymbol;
            cache.Name = typeSymbol.Name;
            // OriginalDefinition keeps the generic form, so for List<int> Name is List and
            // QualifiedName is System.Collections.Generic.List<T>.
            cache.QualifiedName = typeSymbol.OriginalDefinition.ToString();
            bool result = proxy.Matches(typeSymbol);
            return new TypeCheckResult(result, cache);
        }
        
        public class TypeCheckResult
        {
            public bool Result;
            public ResultCache Cache;
            
            public TypeCheckResult(bool result, ResultCache cache)
            {
                Result = result;
                Cache = cache;
            }
        }
    }
}
