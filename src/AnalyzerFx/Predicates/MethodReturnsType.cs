/*
 * Tests whether a method declaration's written return type matches a TypeProxy, delegating the
 * match to TypeProxyHelpers against the compilation context.
 */
using AnalyzerFx.Types;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace AnalyzerFx.Predicates
{
    public class MethodReturnsType : PredicateBase
    {
        private TypeProxy typeProxy;

        public MethodReturnsType(TypeProxy type)
        {
            typeProxy = type;
        }

        public override string Condition => $"Returns a {typeProxy} type";

        protected override bool ExecuteEvaluate(SyntaxNode subject)
        {   
            var method = subject as MethodDeclarationSyntax;
            // Non-method subjects return false before the cache name is set.
            if (method == null)
                return false;
            Cache.Name = method.Identifier.ToString();
            var returnType = method.ReturnType;
            if (returnType == null)
                return false;
 
            // The return type syntax is handed over together with the compilation, and the
            // helper's Result is the answer.
            return TypeProxyHelpers.MatchProxyWithSyntax(typeProxy, returnType, Context).Result;
        }
    }
}
