using System;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace AnalyzerFx.Extensions
{
    public static class MethodDeclarationExtensions
    {
        /// <summary>
        /// Does the MethodBody reference a member (property, method) on an identifier in the way we desired?
        /// If this returns 'true', then you have good design-pattern use...
        /// </summary>
        public static bool CheckMethodBody_AccessesMemberOnIdentifier(
            this MethodDeclarationSyntax methodSyntaxNode,
            string identifierName,
            params string[] acceptedMemberNames)
        {
            return methodSyntaxNode.DescendantNodes().CheckDescendants_AccessesMemberOnIdentifier(identifierName, acceptedMemberNames);
        }

        /// <summary>
        /// Does the MethodBody reference a member (property, method) on an identifier in the way we desired?
        /// If this returns 'true', then you have good design-pattern use...
        /// </summary>
        public static bool CheckMethodBody_AccessesMemberOnAnyIdentifier(
            this MethodDeclarationSyntax methodSyntaxNode,
            string[] identifierNames,
            params string[] acceptedMemberNames)
        {
            return methodSyntaxNode.DescendantNodes().CheckDescendants_AccessesMemberOnAnyIdentifier(identifierNames, acceptedMemberNames);
        }

        /// <summary>
        /// Does the MethodBody reference an operation (method, delegate invoke...) on an identifier in the way we desired?
        /// If this returns 'true', then you have good design-pattern use...
        /// </summary>
        public static bool CheckMethodBody_CallsMethodOnIdentifier(
            this MethodDeclarationSyntax methodSyntaxNode,
            string identifierName,
            string acceptedOperationName,
            Func<InvocationExpressionSyntax, bool> predicate)
        {
            return methodSyntaxNode.DescendantNodes().CheckDescendants_CallsMethodOnIdentifier(identifierName, acceptedOperationName, predicate);
        }

        /// <summary>
        /// Does the MethodBody reference an operation (method, delegate invoke...) on an identifier in the way we desired?
        /// If this returns 'true', then you have good design-pattern use...
        /// </summary>
        public static bool CheckMethodBody_CallsMethodOnAnyIdentifier(
            this MethodDeclarationSyntax methodSyntaxNode,
            string[] identifierNames,
            string acceptedOperationName,
            Func<InvocationExpressionSyntax, bool> predicate)
        {
            return methodSyntaxNode.DescendantNodes().
                CheckDescendants_CallsMethodOnAnyIdentifier(
                    identifierNames,
                    acceptedOperationName,
                    predicate);
        }

        /// <summary>
        /// Does the methodSyntaxNode's MethodBody contain an invocation expression that refers to the method we want to call?
        /// </summary>
        public static bool CheckMethod_CallsMethod(this MethodDeclarationSyntax methodSyntaxNode, IMethodSymbol methodToBeCalled, SemanticModel semanticModel)
        {
            return methodSyntaxNode.DescendantNodes().CheckDescendants_CallsMethod(methodToBeCalled, semanticModel, false);
        }

        /// <summary>
        /// Does the MethodBody contain a member reference to a property on a certain (bool typed) expression?
        /// </summary>
        public static bool CheckMethod_AccessesProperty(this MethodDeclarationSyntax methodSyntaxNode, IPropertySymbol propertyAccessed, SemanticModel semanticModel)
        {
            return methodSyntaxNode.DescendantNodes().CheckDescendants_AccessesProperty(propertyAccessed, semanticModel);
        }

        /// <summary>
        /// Does the MethodBody contain expressions that either raise an event with .Invoke() or invoke a delegate by specifying
        /// the name of the delegate-typed field followed by parentheses? Should be equivalent semantically in the latter case because
        /// of C#'s syntax using Invoke as an adapter (curious trick by design).
        /// </summary>
        public static bool CheckMethodBody_FiresEventOrCallDelegate(
            this MethodDeclarationSyntax methodSyntaxNode,
            string eventOrDelegateName,
            out bool nullCheckPerformed,
            out bool conditialMemberAccessUsedForNullCheck)
        {
            // Matching is done on the body text, not the syntax tree. Only zero or one space
            // before the parenthesis is recognised.
            var acceptedConditionalMemberAccessStrings = new[]
            {
                eventOrDelegateName + "?.Invoke(",
                eventOrDelegateName + "?.Invoke ("
            };

            var acceptedImplicitInvokeStrings = new[]
            {
                eventOrDelegateName + ".Invoke(",
                eventOrDelegateName + ".Invoke (",
                eventOrDelegateName + "(",
                eventOrDelegateName + " ("
            };

            // A method with neither a block body nor an expression body, such as an abstract one,
            // yields an empty string and so returns false.
            var methodBodyString = methodSyntaxNode.BodyOrExpressionBody()?.ToString() ?? string.Empty;

            // The lookbehind (?<!\w) stops a longer name ending in the same text from matching.
            // For example, "MyChanged?.Invoke(" does not count for "Changed". Regex.Escape makes
            // the name match literally. This branch runs first, so if both call forms appear, the
            // null check is reported as done by "?.".
            if (acceptedConditionalMemberAccessStrings.Sum(acceptedString => Regex.Matches(methodBodyString, @"(?<!\w)" + Regex.Escape(acceptedString)).Count) >= 1)
            {
                nullCheckPerformed = true;
                conditialMemberAccessUsedForNullCheck = true;
                return true;
            }

            if (acceptedImplicitInvokeStrings.Sum(acceptedString => Regex.Matches(methodBodyString, @"(?<!\w)" + Regex.Escape(acceptedString)).Count) >= 1)
            {
                // Only "name != null" or "name!=null" count as a null check. They may appear
                // anywhere in the body, not necessarily guarding the call. Forms such as "null !=
                // name" or "is not null" are not recognised.
                nullCheckPerformed = Regex.IsMatch(methodBodyString, @"(?<!\w)" + Regex.Escape(eventOrDelegateName) + "( != null|!=null)");
                conditialMemberAccessUsedForNullCheck = false;
                return true;
            }

            nullCheckPerformed = false;
            conditialMemberAccessUsedForNullCheck = false;
            return false;
        }

        public static SyntaxNode BodyOrExpressionBody(this MethodDeclarationSyntax methodSyntaxNode)
        {
            // Returns the block body when present, otherwise the ArrowExpressionClauseSyntax.
            // Returns null when the method has neither.
            return methodSyntaxNode.Body == null ?
                methodSyntaxNode.ExpressionBody :
                methodSyntaxNode.Body;
        }
    }
}
