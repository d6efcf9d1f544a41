/*
 * Resolves the named type symbol declared by a type declaration node, using the semantic model of
 * the tree that holds the node.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace AnalyzerFx.Helpers
{
    public static class SyntaxTreeExtensions
    {
        public static INamedTypeSymbol GetNamedTypeSymbol(this Compilation compilation, BaseTypeDeclarationSyntax node)
        {
            var model = compilation.GetSemanticModel(node.SyntaxTree);
            return model.GetDeclaredSymbol(node);
        }
        
    }
}
