/*
 * Checks whether a node is an identifier name accepted by predicate: either a bare `id` or the
 * right-hand name of `a.id`. Any other node shape returns false.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System;

namespace AnalyzerFx.Extensions
{
    public static class SyntaxNodeExtensions
    {
        public static bool CheckNode_AsMemberAsIdentifier(this SyntaxNode node, Predicate<IdentifierNameSyntax> predicate)
        {
            if (node is IdentifierNameSyntax isn && predicate(isn))
                return true;

            if (node is MemberAccessExpressionSyntax memberAccess &&
                memberAccess.Name is IdentifierNameSyntax identNameAccess)
            {
                return predicate(identNameAccess);
            }

            return false;
        }
    }
}
