/*
 * Extension methods that scan a sequence of syntax nodes for object creations, member accesses on
 * named receivers, method calls and identifiers of a given type, and either answer yes or no or
 * return the matches. Some checks compare only source text, such as identifier text or a node's
 * ToString(). Others bind names through a SemanticModel and compare symbols. The
 * identifier-receiver checks all go through checkNode_AccessesAnyMemberOnAnyIdentifier, which uses
 * CheckNode_AsMemberAsIdentifier. One call may enumerate the sequence several times.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AnalyzerFx.Extensions
{
    public static class SyntaxNodeDescendantsExtensions
    {
        /// <summary>
        /// Purely syntactic: the type predicate sees the written TypeSyntax, not a bound type. For
        /// `new T { X = 1 }`, which has no parentheses, ArgumentList is null, so argumentsPredicate
        /// receives a default, empty list. A target-typed `new()` is never matched here.
        /// </summary>
        public static bool CheckDescendants_CreatesObject(this IEnumerable<SyntaxNode> descendantNodes, Func<TypeSyntax, bool> createdTypePredicate, Func<SeparatedSyntaxList<ArgumentSyntax>, bool>? argumentsPredicate)
        {
            return descendantNodes.OfType<ObjectCreationExpressionSyntax>()
                                  .Any(n => (createdTypePredicate is null || createdTypePredicate(n.Type)) &&
                                            (argumentsPredicate is null || argumentsPredicate(n.ArgumentList?.Arguments ?? default)));
        }

        public static bool CheckDescendants_CreatesObjectOfType(this IEnumerable<SyntaxNode> descendantNodes, INamedTypeSymbol? expectedType, Func<SeparatedSyntaxList<ArgumentSyntax>, bool>? argumentsPredicate, SemanticModel semanticModel)
            => GetObjectCreationSyntaxDescendants(descendantNodes, expectedType, argumentsPredicate, semanticModel).Any();

        /// <summary>
        /// Returns explicit `new T(...)` creations first, then target-typed `new(...)` ones; a null
        /// expectedType or argumentsPredicate skips that test. Union drops repeated nodes, and
        /// binding happens lazily as the result is enumerated.
        /// </summary>
        public static IEnumerable<BaseObjectCreationExpressionSyntax> GetObjectCreationSyntaxDescendants(this IEnumerable<SyntaxNode> descendantNodes, INamedTypeSymbol? expectedType, Func<SeparatedSyntaxList<ArgumentSyntax>, bool>? argumentsPredicate, SemanticModel semanticModel)
        {
            IEnumerable<BaseObjectCreationExpressionSyntax> explicitCreations = descendantNodes.OfType<ObjectCreationExpressionSyntax>()
                                                                                .Where(n => (expectedType is null || (semanticModel.GetSymbolInfo(n.Type).Symbol?.Equals(expectedType) ?? false)) &&
                                                                                            (argumentsPredicate is null || argumentsPredicate(n.ArgumentList?.Arguments ?? default)));

            // A target-typed `new()` gets its type only from a declaration like `T x = new();`,
            // through the path EqualsValueClause, then VariableDeclarator, then
            // VariableDeclaration. In any other position, such as an argument or return, it is
            // rejected whenever expectedType is set.
            IEnumerable<BaseObjectCreationExpressionSyntax> implicitCreations = descendantNodes.OfType<ImplicitObjectCreationExpressionSyntax>()
                                                                                .Where(n => {
                                                                                    if (expectedType is not null)
                                                                                    {
                                                                                        if (n.Parent?.Parent?.Parent is not VariableDeclarationSyntax vDecl || !(semanticModel.GetSymbolInfo(vDecl.Type).Symbol?.Equals(expectedType) ?? false))
                                                                                            return false;
                                                                                    }

                                                                                    if (argumentsPredicate is not null)
                                                                                        return argumentsPredicate(n.ArgumentList.Arguments);

                                                                                    return true;
                                                                            });

            return explicitCreations.Union(implicitCreations);
        }


        /// <summary>
        /// Matches `id.Member` and also `a.id.Member`. A null acceptedMemberNames accepts any
        /// member, while an empty array accepts none. For example, "list" with ["Count"] matches
        /// `this.list.Count` but not `list[0].Count`.
        /// </summary>
        public static bool CheckDescendants_AccessesMemberOnIdentifier(this IEnumerable<SyntaxNode> descendantNodes, string identifierName, params string[]? acceptedMemberNames)
            => descendantNodes.OfType<MemberAccessExpressionSyntax>()
                              .Where(n => checkNode_AccessesAnyMemberOnAnyIdentifier(n, new[] { identifierName }, acceptedMemberNames))
                              .Any();

        public static bool CheckDescendants_AccessesMemberOnAnyIdentifier(this IEnumerable<SyntaxNode> descendantNodes, string[] identifierNames, params string[]? acceptedMemberNames)
            => descendantNodes.OfType<MemberAccessExpressionSyntax>()
                              .Where(n => checkNode_AccessesAnyMemberOnAnyIdentifier(n, identifierNames, acceptedMemberNames))
                              .Any();

        /// <summary>
        /// Comparisons use exact, case-sensitive text. The member name is read from Identifier, so
        /// a generic `Get&lt;int&gt;` compares as "Get".
        /// </summary>
        private static bool checkNode_AccessesAnyMemberOnAnyIdentifier(MemberAccessExpressionSyntax node, string[] acceptedIdentifierNames, params string[]? acceptedMemberNames)
            => node.Expression.CheckNode_AsMemberAsIdentifier(n => acceptedIdentifierNames is null ||
                                                                   acceptedIdentifierNames.Any(acceptedIdentifierName => n.Identifier.Text == acceptedIdentifierName)) &&
               (acceptedMemberNames is null || acceptedMemberNames.Any(acceptedMemberName => acceptedMemberName == node.Name.Identifier.Text));



        public static bool CheckDescendants_CallsMethodOnIdentifier(this IEnumerable<SyntaxNode> descendantNodes, string identifierName, string acceptedOperationName, Func<InvocationExpressionSyntax, bool> predicate)
            => CheckDescendants_CallsMethodOnAnyIdentifier(descendantNodes, new[] { identifierName }, acceptedOperationName, predicate);

        /// <summary>
        /// Only calls of the form `id.Operation(...)` or `a.id.Operation(...)` reach predicate, and
        /// Any stops at the first call it accepts. `id?.Operation()` is not matched, because its
        /// expression is not a member access.
        /// </summary>
        public static bool CheckDescendants_CallsMethodOnAnyIdentifier(this IEnumerable<SyntaxNode> descendantNodes, string[] acceptedIdentifierNames, string acceptedOperationName, Func<InvocationExpressionSyntax, bool> predicate)
            => descendantNodes.OfType<InvocationExpressionSyntax>()
                              .Where(n => {
                                  if (n.Expression is MemberAccessExpressionSyntax memberAccess &&
                                      checkNode_AccessesAnyMemberOnAnyIdentifier(memberAccess, acceptedIdentifierNames, acceptedOperationName) &&
                                      memberAccess.Name.Identifier.Text == acceptedOperationName)
                                  {
                                      return predicate(n);
                                  }

                                  return false;
                              })
                              .Any();



        /// <summary>
        /// Text-only check. The first half matches any member access with that name, invoked or
        /// not. Name.ToString() keeps type arguments, so `x.Foo&lt;int&gt;` needs "Foo&lt;int&gt;".
        /// The second half adds bare calls like `Foo()`.
        /// </summary>
        public static bool CheckDescendants_CallsMethod(this IEnumerable<SyntaxNode> descendantNodes, string methodName)
            => descendantNodes.OfType<MemberAccessExpressionSyntax>()
                              .Any(n => n.Name.ToString() == methodName) ||
               descendantNodes.getCalledMethodCandidates().Any(n => n.Identifier.Text == methodName);

        /// <summary>
        /// The full written receiver text must equal className, so "Math" matches `Math.Max` but
        /// not `System.Math.Max`.
        /// </summary>
        public static bool CheckDescendants_CallsStaticMethod(this IEnumerable<SyntaxNode> descendantNodes, string className, string methodName)
            => descendantNodes.OfType<MemberAccessExpressionSyntax>()
                              .Any(n => n.Expression.ToString() == className &&
                                        n.Name.ToString() == methodName);

        public static bool CheckDescendants_AccessesMemberWithName(this IEnumerable<SyntaxNode> descendantNodes, string memberName)
            => descendantNodes.OfType<MemberAccessExpressionSyntax>()
                              .Any(n => n.Name.ToString() == memberName);

        /// <summary>
        /// First searches for any simple name that binds to the method, which also counts a method
        /// group such as `Action a = Foo;`. With recursiveOneLevel it then searches the nodes of
        /// each called method, but not the callees of those methods.
        /// </summary>
        public static bool CheckDescendants_CallsMethod(this IEnumerable<SyntaxNode> descendantNodes, IMethodSymbol methodToBeCalled, SemanticModel semanticModel, bool recursiveOneLevel = false)
        {
            if (checkDescendants_AccessesMember(descendantNodes, methodToBeCalled, semanticModel))
            {
                return true;
            }

            if (!recursiveOneLevel)
            {
                return false;
            }

            return descendantNodes.GetCalledMethods(semanticModel)
                                  .Any(m => {
                                      IEnumerable<SyntaxNode> descMethodSyntaxNodes = m.DescendantSyntaxNodesOfSingleSyntaxReference();

                                      // A callee's nodes can lie in another syntax tree, so a
                                      // SemanticModel for that tree is taken from the compilation.
                                      // A callee that yields no nodes is skipped.
                                      return descMethodSyntaxNodes.Any() &&
                                             checkDescendants_AccessesMember(descMethodSyntaxNodes, methodToBeCalled, semanticModel.Compilation.GetSemanticModel(descMethodSyntaxNodes.First().SyntaxTree));
                                  });
        }

        public static bool CheckDescendants_AccessesProperty(this IEnumerable<SyntaxNode> descendantNodes, IPropertySymbol propertyAccessed, SemanticModel semanticModel)
            => checkDescendants_AccessesMember(descendantNodes, propertyAccessed, semanticModel);

        /// <summary>
        /// Symbols are compared with ==, which is reference identity, not Equals.
        /// </summary>
        private static bool checkDescendants_AccessesMember(this IEnumerable<SyntaxNode> descendantNodes, ISymbol memberAccessed, SemanticModel semanticModel)
            => descendantNodes.OfType<SimpleNameSyntax>()
                              .Any(n => semanticModel.GetSymbolInfo(n).Symbol == memberAccessed);



        /// <summary>
        /// Names with no type, such as method groups, give a null Type and are excluded.
        /// </summary>
        public static IEnumerable<IdentifierNameSyntax> GetIdentifiersOfType(this IEnumerable<SyntaxNode> descendantNodes, ITypeSymbol type, SemanticModel semanticModel)
            => descendantNodes.OfType<IdentifierNameSyntax>()
                              .Where(n => semanticModel.GetTypeInfo(n).Type?.Equals(type) ?? false);



        /// <summary>
        /// Calls whose binding fails or is ambiguous leave Symbol null and are dropped. A method
        /// called twice is yielded twice.
        /// </summary>
        public static IEnumerable<IMethodSymbol> GetCalledMethods(this IEnumerable<SyntaxNode> descendantNodes, SemanticModel semanticModel)
            => getCalledMethodCandidates(descendantNodes).Select(n => semanticModel.GetSymbolInfo(n).Symbol as IMethodSymbol)
                                                         .Where(s => s is not null);

        /// <summary>
        /// Collects the name of each bare `Foo()` call and the right side of each `x.Foo()` call.
        /// Generic `Foo&lt;int&gt;()` and conditional `x?.Foo()` calls are left out. An invoked
        /// delegate local `d()` is included.
        /// </summary>
        public static IEnumerable<IdentifierNameSyntax> getCalledMethodCandidates(this IEnumerable<SyntaxNode> descendantNodes)
        {
            IEnumerable<IdentifierNameSyntax> plainNameCalls = descendantNodes.OfType<InvocationExpressionSyntax>()
                                                                          .Where(n => n.Expression is IdentifierNameSyntax)
                                                                          .Select(n => (IdentifierNameSyntax)n.Expression);

            IEnumerable<IdentifierNameSyntax> memberAccessCalls = descendantNodes.OfType<InvocationExpressionSyntax>()
                                                                          .Where(n => n.Expression is MemberAccessExpressionSyntax memberAccess &&
                                                                                      memberAccess.Name is IdentifierNameSyntax)
                                                                          .Select(n => (IdentifierNameSyntax)((MemberAccessExpressionSyntax)n.Expression).Name);

            return plainNameCalls.Union(memberAccessCalls);
        }
    }
}
