using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace AnalyzerFx.Extensions;

public static class VariableDeclarationExtensions
{
    /// <summary>
    /// Checks if the VariableDeclaration is a collection of the required Type represented with a TypeDeclaration
    /// </summary>
    /// <param name="variableDeclaration">The variableDeclaration node to check.</param>
    /// <param name="ofTypeNode">The type node the variableDeclaration must be a collection of, e.g Collection of Users</param>
    /// <returns></returns>
    public static bool IsCollectionOf(this VariableDeclarationSyntax variableDeclaration,
        TypeDeclarationSyntax ofTypeNode)
    {
        
        // This is a purely syntactic, name-only match. Any type argument with the target's
        // identifier counts, so Dictionary<string, User> is a collection of User. Qualified names
        // like Ns.User and nested generics like List<List<User>> are not matched.
        if(variableDeclaration.Type is GenericNameSyntax)
        {
            var variableTypeArguments = ((GenericNameSyntax)variableDeclaration.Type).TypeArgumentList.Arguments;
            foreach (var type in variableTypeArguments)
            {
                if (type is PredefinedTypeSyntax) 
                    continue;
                if (type is IdentifierNameSyntax typeName)
                {
                    if(typeName.Identifier.Value.Equals(ofTypeNode.Identifier.Value))
                        return true;
                }
            }
        }
        // The array element must be a bare identifier. Jagged or qualified element types are not
        // matched.
        if(variableDeclaration.Type is ArrayTypeSyntax)
        {
            var variableTypeArray = (ArrayTypeSyntax)variableDeclaration.Type;
            if (variableTypeArray.ElementType is PredefinedTypeSyntax) 
                return false;
            if(variableTypeArray.ElementType is IdentifierNameSyntax elementTypeName &&
               elementTypeName.Identifier.Value.Equals(ofTypeNode.Identifier.Value))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Checks if the VariableDeclaration is of the required Type
    /// </summary>
    /// <param name="variableDeclaration">The variableDeclaration node to check.</param>
    /// <param name="ofTypeNode">The type node the variableDeclaration must be of, e.g User</param>
    /// <returns></returns>
    public static bool IsTypeOf(this VariableDeclarationSyntax variableDeclaration, TypeDeclarationSyntax ofTypeNode)
    {
        // Only a bare identifier type is compared, by its text. Qualified, generic and nullable
        // types give false, and "var" only matches a type named var.
        if (!(variableDeclaration.Type is IdentifierNameSyntax))
            return false;
        return ((variableDeclaration.Type as IdentifierNameSyntax).Identifier.Value.Equals(ofTypeNode.Identifier.Value));
    } 
}
