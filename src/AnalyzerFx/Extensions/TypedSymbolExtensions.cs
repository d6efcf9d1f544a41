using AnalyzerFx.Types;
using Microsoft.CodeAnalysis;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AnalyzerFx.Extensions;

public static class TypedSymbolExtensions
{
    /// <summary>
    /// Returns the 'fields' (also known as: member variables) of a type.
    /// </summary>
    /// <param name="typeSymbol">The typeSymbol of wich the type's fields are requested.</param>
    /// <returns></returns>
    public static IEnumerable<IFieldSymbol> GetFields(this ITypeSymbol typeSymbol)
    {
        // Filtering on Kind before Cast means every kept member already has the cast's type.
        // GetMembers returns only members declared on this type, not inherited ones.
        return typeSymbol.GetMembers().Where(m => m.Kind == SymbolKind.Field).Cast<IFieldSymbol>();
    }

    /// <summary>
    /// Returns the 'properties' of a type.
    /// </summary>
    /// <param name="typeSymbol">The typeSymbol of wich the type's properties are requested.</param>
    /// <returns></returns>
    public static IEnumerable<IPropertySymbol> GetProperties(this ITypeSymbol typeSymbol)
    {
        return typeSymbol.GetMembers().Where(m => m.Kind == SymbolKind.Property).Cast<IPropertySymbol>();
    }

    /// <summary>
    /// Returns the 'methods' of a type.
    /// </summary>
    /// <param name="typeSymbol">The typeSymbol of wich the type's methods are requested.</param>
    /// <returns></returns>
    public static IEnumerable<IMethodSymbol> GetMethods(this ITypeSymbol typeSymbol)
    {
        // Constructors and property or event accessors are method members in Roslyn, so they are
        // included here.
        return typeSymbol.GetMembers().Where(m => m.Kind == SymbolKind.Method).Cast<IMethodSymbol>();
    }

    /// <summary>
    /// Returns the 'events' of a type.
    /// </summary>
    /// <param name="typeSymbol">The typeSymbol of wich the type's events are requested.</param>
    /// <returns></returns>
    public static IEnumerable<IEventSymbol> GetEvents(this ITypeSymbol typeSymbol)
    {
        return typeSymbol.GetMembers().Where(m => m.Kind == SymbolKind.Event).Cast<IEventSymbol>();
    }

    /// <summary>
    /// Returns the first attribute with a particular name. If the symbol doesn't have an attribute with that name, it returns null.
    /// </summary>
    /// <param name="symbol"></param>
    /// <param name="attribute">The name of the attribute requested. You can use either the full name or just the first part before the Attribute word.</param>
    /// <returns></returns>
    public static AttributeData? GetAttribute(this ISymbol symbol, string attribute)
    {
        // Matching uses the short class name only, so "Obsolete" and "ObsoleteAttribute" both find
        // ObsoleteAttribute. Same-named attributes from different namespaces are not told apart.
        String attributeNameWithAttributePostfix = attribute + "Attribute";
        return symbol.GetAttributes().FirstOrDefault(attr => (attr.AttributeClass!.Name == attribute) || (attr.AttributeClass!.Name == attributeNameWithAttributePostfix));
    }

    /// <summary>
    /// Determines if one of the attribute's constructor arguments equals one of the texts, ignoring case.
    /// </summary>
    /// <param name="attribute"></param>
    /// <param name="texts">The accepted texts.</param>
    /// <returns></returns>
    public static bool AttributeHasCtorArgument_CompareNoCase(this AttributeData attribute, params string[] texts)
    {
        // Only constructor arguments whose value is a string are compared, and named arguments are
        // ignored. An empty texts list always gives false.
        return attribute.ConstructorArguments.Any(argument =>
            argument.Value is string value && texts.Any(text => string.Equals(value, text, StringComparison.OrdinalIgnoreCase)));
    }

    /// <summary>
    /// Returns all attributes with a particular name. If the symbol doesn't have an attribute with that name, it returns an empty list.
    /// </summary>
    /// <param name="symbol"></param>
    /// <param name="attribute">The name of the attribute requested. You can use either the full name or just the first part before the Attribute word.</param>
    /// <returns></returns>
    public static IEnumerable<AttributeData> GetAttributes(this ISymbol symbol, string attribute)
    {
        String attributeNameWithAttributePostfix = attribute + "Attribute";
        return symbol.GetAttributes().Where(attr => (attr.AttributeClass!.Name == attribute) || (attr.AttributeClass!.Name == attributeNameWithAttributePostfix));
    }

    /// <summary>
    /// Determines if the typeSymbol is a boolean type.
    /// </summary>
    /// <param name="typeToCheck"></param>
    /// <returns></returns>
    public static bool IsBoolean(this ITypeSymbol typeToCheck)
    {
        return typeToCheck.IsSpecialType(SpecialType.System_Boolean);
    }

    /// <summary>
    /// Determines if the typeSymbol is a Int32 type.
    /// </summary>
    /// <param name="typeToCheck"></param>
    /// <returns></returns>
    public static bool IsInt32(this ITypeSymbol typeToCheck)
    {
        return typeToCheck.IsSpecialType(SpecialType.System_Int32);
    }

    /// <summary>
    /// Determines if the typeSymbol is a special type.
    /// </summary>
    /// <param name="elementType"></param>
    /// <param name="specialType"></param>
    /// <returns></returns>
    public static bool IsSpecialType(this ITypeSymbol? elementType, SpecialType specialType)
    {
        // A null type gives false instead of throwing, so callers can pass a type that may be
        // absent.
        if (elementType == null)
            return false;
        return elementType.SpecialType == specialType;
    }

    /// <summary>
    /// Determines if the typeSymbol is an <see cref="IEnumerable{T}"/> of some type.
    /// </summary>
    /// <param name="typeToCheck"></param>
    /// <param name="elementTypeName">The type's name. Note: Not the full name but the short name. E.g. if short name is needed, 'Bla' and not 'Ns1.Bla'</param>
    /// <returns></returns>
    public static bool IsEnumerableOf(this ITypeSymbol typeToCheck, string elementTypeName)
    {
        //Check typeToCheck is an IEnumerable of the element type
        return typeToCheck.AllInterfaces.Prepend(typeToCheck).OfType<INamedTypeSymbol>().Any(inf =>
            inf.MetadataName == "IEnumerable`1" &&
            //Type Check
            inf.TypeArguments.First().MetadataName == elementTypeName);
    }

    /// <summary>
    /// Determines if the typeSymbol is an <see cref="IEnumerable{T}"/> of some type.
    /// </summary>
    /// <param name="typeToCheck"></param>
    /// <param name="elementType"></param>
    /// <param name="compilation"></param>
    /// <returns></returns>
    public static bool IsEnumerableOf(this ITypeSymbol typeToCheck, ITypeSymbol elementType, Compilation compilation)
    {
        // The constructed IEnumerable<elementType> must be equal exactly. An IEnumerable<Derived>
        // does not match Base, because variance is not applied.
        INamedTypeSymbol boundGenericEnumerableType = getSymbol_GenericEnumerable(elementType, compilation);

        //Check typeToCheck is an IEnumerable of the element type
        return typeToCheck.AllInterfaces.Any(infType => infType.Equals(boundGenericEnumerableType)) ||
               typeToCheck.Equals(boundGenericEnumerableType);
    }

    /// <summary>
    /// Determines if the typeSymbol is an array or an <see cref="IEnumerable{T}"/> whose element type the proxy matches.
    /// </summary>
    /// <param name="typeToCheck"></param>
    /// <param name="elementType"></param>
    /// <returns></returns>
    public static bool IsCollectionOfType(this ITypeSymbol typeToCheck, TypeProxy elementType)
    {
        // For arrays, the element type is checked directly instead of through the interfaces.
        if (typeToCheck is IArrayTypeSymbol arrayType)
            return elementType.Matches(arrayType.ElementType);
        // Comparing OriginalDefinition with the IEnumerable<T> special type matches the generic
        // interface whatever T is bound to. Prepend again includes the type itself.
        return typeToCheck.AllInterfaces.Prepend(typeToCheck).OfType<INamedTypeSymbol>().Any(inf =>
            inf.OriginalDefinition.SpecialType == SpecialType.System_Collections_Generic_IEnumerable_T &&
            elementType.Matches(inf.TypeArguments.First()));
    }

    private static INamedTypeSymbol getSymbol_GenericEnumerable(ITypeSymbol elementType, Compilation compilation)
    {
        return compilation.GetTypeByMetadataName("System.Collections.Generic.IEnumerable`1").Construct(elementType);
    }

    private static bool TypeSymbolMatchesType(ITypeSymbol typeSymbol, Type type, Compilation compilation)
    {
        return GetTypeSymbolForType(type, compilation).Equals(typeSymbol);
    }

    /// <summary>
    /// This recurses for constructed generics. For example, typeof(List&lt;int&gt;) resolves
    /// "System.Collections.Generic.List`1" and constructs it with the symbol for System.Int32.
    /// </summary>
    private static INamedTypeSymbol GetTypeSymbolForType(Type type, Compilation compilation)
    {
        if (!type.IsConstructedGenericType)
            return compilation.GetTypeByMetadataName(type.FullName);

        Type genericTypeDefinition = type.GetGenericTypeDefinition();
        IEnumerable<INamedTypeSymbol> typeArguments = type.GenericTypeArguments.Select(a => GetTypeSymbolForType(a, compilation));
        return compilation.GetTypeByMetadataName(genericTypeDefinition.FullName).Construct(typeArguments.ToArray());
    }

    public static bool IsPrimitive(this ITypeSymbol typeSymbol)
    {
        // This uses the symbol's display string, which writes special types as C# keywords, so
        // Int32 shows as "int". "int?" or arrays are not in the set and give false, while string
        // and object count as primitive here.
        return PrimitiveTypeNames.Contains(typeSymbol.ToString());
    }

    private static readonly HashSet<string> PrimitiveTypeNames = new HashSet<string>
    {
        "byte",
        "sbyte",
        "short",
        "ushort",
        "int",
        "uint",
        "long",
        "ulong",
        "float",
        "double",
        "decimal",
        "char",
        "string",
        "bool",
        "object"
    };
}
