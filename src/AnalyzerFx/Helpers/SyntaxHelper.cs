using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace AnalyzerFx.Helpers
{
    public static class SyntaxHelper
    {
        /// <summary>
        /// Returns the declared name of a class, interface, method or property node, else null.
        /// </summary>
        public static string Identify(SyntaxNode node)
        {
            return node switch
            {
                BaseTypeDeclarationSyntax type => type.Identifier.ToString(),
                MethodDeclarationSyntax method => method.Identifier.ToString(),
                PropertyDeclarationSyntax property => property.Identifier.ToString(),
                _ => null
            };
        }

        /// <summary>
        /// Returns the full name of the symbol the node declares (e.g. Inventory.EquipmentBase.Name).
        /// </summary>
        public static string Qualify(SyntaxNode node, Compilation compilation)
        {
            return compilation.GetSemanticModel(node.SyntaxTree).GetDeclaredSymbol(node)?.ToString();
        }
    }
}
