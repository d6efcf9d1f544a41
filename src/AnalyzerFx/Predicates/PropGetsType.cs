/*
 * Tests whether a property declaration's written type matches a TypeProxy, using TypeProxyHelpers
 * and the compilation context.
 */
using AnalyzerFx.Types;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace AnalyzerFx.Predicates
{
    public class PropGetsType : PredicateBase
    {
        private TypeProxy typeProxy;

        public PropGetsType(TypeProxy type)
        {
            typeProxy = type;
        }

        public override string Condition => $"\"Has a property getter of type {typeProxy}";

        protected override bool ExecuteEvaluate(SyntaxNode subject)
        {   
            var property = subject as PropertyDeclarationSyntax;
            // Any subject that is not a property declaration yields false, with no cache name set.
            if (property == null)
                return false;
            Cache.Name = property.Identifier.ToString();
            var propertyType = property.Type;
            if (propertyType == null)
                return false;
 
            // Only the declared type is compared; whether the property has a getter is not
            // examined.
            return TypeProxyHelpers.MatchProxyWithSyntax(typeProxy, propertyType, Context).Result;
        }
    }
}
