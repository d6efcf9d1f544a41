/*
 * Maps a method symbol back to its one declaring syntax node, and compares a method's return and
 * parameter types against what a caller expects. The syntax helpers call Single() on
 * DeclaringSyntaxReferences, so a symbol with zero or several references throws.
 * DescendantSyntaxNodesOfSingleSyntaxReference is the exception: it returns an empty sequence when
 * there is no reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace AnalyzerFx.Extensions
{
    public static class MethodSymbolExtensions
    {
        public static MethodDeclarationSyntax SingleSyntaxNode(this IMethodSymbol methodSymbol)
        {
            var node = methodSymbol
                .DeclaringSyntaxReferences.Single()
                .GetSyntax(CancellationToken.None);
            
            // Without this check, a local function would reach the cast below and fail with an
            // InvalidCastException rather than this message.
            if (node is LocalFunctionStatementSyntax)
            {
                throw new Exception("The use of local functions is not allowed.");
            }
            
            // Any other declaration kind that is not a MethodDeclarationSyntax, such as a
            // constructor, still fails at this cast.
            return (MethodDeclarationSyntax)node;
        }

        public static LambdaExpressionSyntax SingleSyntaxNode_AsLambdaExpression(this IMethodSymbol methodSymbol)
        {
            var node = methodSymbol
                .DeclaringSyntaxReferences.Single()
                .GetSyntax(CancellationToken.None);
            
            if (node is LocalFunctionStatementSyntax)
            {
                throw new Exception("The use of local functions is not allowed.");
            }
            
            return (LambdaExpressionSyntax)node;
        }

        /// <summary>
        /// The node is returned uncast, so local functions and other declaration kinds are accepted
        /// here.
        /// </summary>
        public static SyntaxNode SingleSyntaxNodeAsMethodOrLocalFunction(this IMethodSymbol methodSymbol)
        {
            return methodSymbol.DeclaringSyntaxReferences.Single().GetSyntax(CancellationToken.None);
        }

        public static IEnumerable<SyntaxNode> DescendantSyntaxNodesOfSingleSyntaxReference(this IMethodSymbol methodSymbol)
        {
            var declSyntax = methodSymbol.DeclaringSyntaxReferences.SingleOrDefault();
            // SingleOrDefault still throws when there are two or more references; only zero
            // references gives the empty result.
            if(declSyntax != null)
            {
                return declSyntax.GetSyntax(CancellationToken.None).DescendantNodes();
            }
            return Enumerable.Empty<SyntaxNode>();
        }

        /// <summary>
        /// Checks the number, type and returntype of parameters of a method
        /// Use the given predicates to check
        /// </summary>
        public static bool CheckMethodParameters(
            this IMethodSymbol methodToCheck,
            Predicate<ITypeSymbol> returnTypePredicate,
            Predicate<System.Collections.Immutable.ImmutableArray<IParameterSymbol>> parametersPredicate)
        {
            // A null predicate counts as passing, so passing null for both returns true for any
            // method.
            return (returnTypePredicate == null || returnTypePredicate(methodToCheck.ReturnType)) &&
                     (parametersPredicate == null || parametersPredicate(methodToCheck.Parameters));
        }

        /// <summary>
        /// Checks the number, type and returntype of parameters of a method
        /// </summary>
        public static bool CheckMethodParameters(
            this IMethodSymbol methodToCheck,
            ITypeSymbol expectedReturnType,
            ITypeSymbol[] expectedParams)
        {
            if (expectedReturnType != null)
            {
                if (!methodToCheck.ReturnType.Equals(expectedReturnType))
                {
                    return false;
                }
            }

            if (expectedParams != null)
            {
                if (methodToCheck.Parameters.Length != expectedParams.Length)
                {
                    return false;
                }

                // A single parameter needs no sorting and is compared directly.
                if (methodToCheck.Parameters.Length == 1)
                {
                    return methodToCheck.Parameters[0].Type.Equals(expectedParams[0]);
                }

                // Order is ignored: both sides are sorted by type display string and then matched
                // pairwise. For example, actual (int, string) matches expected (string, int).
                var actualParams = methodToCheck.Parameters.OrderBy(p => p.Type.ToDisplayString()).ToArray();
                var expParamsOrdered = expectedParams.OrderBy(p => p.ToDisplayString()).ToArray();

                for (int i = 0; i < methodToCheck.Parameters.Length; i++)
                {
                    if (!actualParams[i].Type.Equals(expParamsOrdered[i]))
                    {
                        return false;
                    }
                }
            }

            // This is also reached with zero expected parameters, which matches any parameterless
            // method.
            return true;
        }
    }
}
