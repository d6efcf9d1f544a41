/*
 * Checks the syntax and symbol extension helpers against one small source compiled in memory. The
 * source is compiled once into the static Shop analysis, and the semantic model, type symbols and
 * lookup helpers derived from it are shared by every test. Each test then asserts how one family
 * of helpers behaves on named members of that source. Because the expected names, counts and
 * orders come straight from the source text, editing the snippet changes expectations across
 * several tests at once.
 */
using AnalyzerFx.Analyzer;
using AnalyzerFx.Extensions;
using AnalyzerFx.Helpers;
using AnalyzerFx.Types;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace AnalyzerFx.Tests;

[TestClass]
public class ExtensionTests
{
    /// <summary>
    /// Each member feeds particular assertions: items and counts differ only in element type, shelf
    /// and numbers are the array pair, single is a plain Item, Changed is an event and Done a
    /// delegate field. Sell, Guarded and Log cover the three ways of firing a delegate, and the
    /// three comments above items are the ones CommentHelper counts.
    /// </summary>
    private static readonly Analysis Shop = Compiled.Analysis("""
        using System;
        using System.Collections.Generic;
        using System.ComponentModel;
        public class Item { public int Size { get; set; } }
        public class Shop
        {
            // single line
            /* multi line */
            /// <summary>documentation</summary>
            private List<Item> items = new List<Item>();
            private List<int> counts;
            private Item[] shelf;
            private int[] numbers;
            private Item single;
            public event EventHandler Changed;
            public Action Done;
            public bool Open { get; set; }
            [Description("Sell")] public void Sell(Item item, int count) { items.Add(new Item()); Item made = new(); Log(); Changed?.Invoke(this, null); Console.WriteLine(item.Size); }
            public void Log() { Helper.Write("log"); Done(); }
            public void Guarded() { if (Done != null) Done(); }
            public int Count() => items.Count;
            void Local() { void Inner() { } }
        }
        public static class Helper { public static void Write(string text) { } }
        """);

    /// <summary>
    /// Static readonly fields initialize in textual order, so everything from here down depends on
    /// Shop being declared first.
    /// </summary>
    private static readonly Compilation Compilation = Shop.Compilation;
    /// <summary>
    /// Single() holds because the shared compilation has one tree; the test that adds a tree builds
    /// a new compilation and leaves this one untouched.
    /// </summary>
    private static readonly SemanticModel Model = Compilation.GetSemanticModel(Compilation.SyntaxTrees.Single());
    /// <summary>
    /// The source declares no namespace, so the bare names are the metadata names.
    /// </summary>
    private static readonly INamedTypeSymbol ShopType = Compilation.GetTypeByMetadataName("Shop")!;
    private static readonly INamedTypeSymbol ItemType = Compilation.GetTypeByMetadataName("Item")!;
    /// <summary>
    /// Helper declares only Write, so Single() succeeds only while that stays true.
    /// </summary>
    private static readonly IMethodSymbol Write = Compilation.GetTypeByMetadataName("Helper")!.GetMethods().Single();
    private static readonly IPropertySymbol Size = ItemType.GetProperties().Single();

    /// <summary>
    /// Single throws unless Shop has exactly one field with this name.
    /// </summary>
    private static ITypeSymbol FieldType(string name) => ShopType.GetFields().Single(f => f.Name == name).Type;

    /// <summary>
    /// Takes the first declaration in document order whose first declarator has the name. Each Shop
    /// field declares one variable, and the local "made" in Sell has a name no field uses.
    /// </summary>
    private static VariableDeclarationSyntax Declaration(string name) =>
        Shop.Node("Shop").DescendantNodes().OfType<VariableDeclarationSyntax>().First(d => d.Variables[0].Identifier.Text == name);

    /// <summary>
    /// Node resolves "Shop.Sell" by finding the Shop class and then the first declaration named
    /// Sell inside it. The cast fails if the name belongs to a property or field.
    /// </summary>
    private static MethodDeclarationSyntax Method(string name) => (MethodDeclarationSyntax)Shop.Node("Shop." + name);

    [TestMethod]
    public void TypedSymbolExtensions_ListMembersAttributesAndCollections()
    {
        var sell = ShopType.GetMethods().Single(m => m.Name == "Sell");
        var description = sell.GetAttribute("Description")!;
        var enumerableOfItem = Compilation.GetTypeByMetadataName("System.Collections.Generic.IEnumerable`1")!.Construct(ItemType);

        // The expected list keeps source order, includes the delegate field Done, leaves out the
        // event Changed, and ends with the compiler-generated backing field of Open.
        Assert.AreEqual("items,counts,shelf,numbers,single,Done,<Open>k__BackingField", string.Join(",", ShopType.GetFields().Select(f => f.Name)));
        Assert.AreEqual("Open", ShopType.GetProperties().Single().Name);
        Assert.AreEqual("Changed", ShopType.GetEvents().Single().Name);
        // Asking with or without the Attribute suffix returns the same AttributeData instance.
        Assert.AreSame(description, sell.GetAttribute("DescriptionAttribute"));
        Assert.IsNull(sell.GetAttribute("Obsolete"));
        Assert.AreEqual(1, sell.GetAttributes("Description").Count());
        // The match ignores case and accepts any one of several candidates, so "buy" failing does
        // not stop "sell" matching.
        Assert.IsTrue(description.AttributeHasCtorArgument_CompareNoCase("SELL"));
        Assert.IsTrue(description.AttributeHasCtorArgument_CompareNoCase("buy", "sell"));
        Assert.IsFalse(description.AttributeHasCtorArgument_CompareNoCase("Buy"));
        // The name and symbol overloads agree: List<Item> and IEnumerable<Item> itself count,
        // while List<int> does not.
        Assert.IsTrue(FieldType("items").IsEnumerableOf("Item"));
        Assert.IsTrue(enumerableOfItem.IsEnumerableOf("Item"));
        Assert.IsFalse(FieldType("counts").IsEnumerableOf("Item"));
        Assert.IsTrue(FieldType("items").IsEnumerableOf(ItemType, Compilation));
        Assert.IsTrue(enumerableOfItem.IsEnumerableOf(ItemType, Compilation));
        Assert.IsFalse(FieldType("counts").IsEnumerableOf(ItemType, Compilation));
        // Arrays of Item count as collections here, but int[] and a single Item field do not.
        Assert.IsTrue(FieldType("items").IsCollectionOfType(new NamedType("Item")));
        Assert.IsTrue(FieldType("shelf").IsCollectionOfType(new NamedType("Item")));
        Assert.IsTrue(enumerableOfItem.IsCollectionOfType(new NamedType("Item")));
        Assert.IsFalse(FieldType("numbers").IsCollectionOfType(new NamedType("Item")));
        Assert.IsFalse(FieldType("single").IsCollectionOfType(new NamedType("Item")));
        Assert.IsTrue(ShopType.GetProperties().Single().Type.IsBoolean());
        Assert.IsTrue(Size.Type.IsInt32());
        Assert.IsFalse(Size.Type.IsBoolean());
        // A null type gives false rather than throwing.
        Assert.IsFalse(((ITypeSymbol)null).IsSpecialType(SpecialType.System_Int32));
        Assert.IsTrue(Size.Type.IsPrimitive());
        Assert.IsFalse(ItemType.IsPrimitive());
    }

    [TestMethod]
    public void VariableDeclarationExtensions_TellCollectionsAndTypesOfADeclaredType()
    {
        // Node finds the Item class, because Item is declared before Shop and both lookups take
        // the first match.
        var item = (TypeDeclarationSyntax)Shop.Node("Item");

        // List<Item> and Item[] count as collections of Item, and only the plain Item field passes
        // IsTypeOf.
        Assert.IsTrue(Declaration("items").IsCollectionOf(item));
        Assert.IsFalse(Declaration("counts").IsCollectionOf(item));
        Assert.IsTrue(Declaration("shelf").IsCollectionOf(item));
        Assert.IsFalse(Declaration("numbers").IsCollectionOf(item));
        Assert.IsFalse(Declaration("single").IsCollectionOf(item));
        Assert.IsTrue(Declaration("single").IsTypeOf(item));
        Assert.IsFalse(Declaration("items").IsTypeOf(item));
    }

    [TestMethod]
    public void StringAndConstantExtensions()
    {
        // Matches do not overlap: "aaa" holds "aa" once, and an empty search string counts as
        // zero.
        Assert.AreEqual(2, "abab".CountStringOccurrences("ab"));
        Assert.AreEqual(1, "aaa".CountStringOccurrences("aa"));
        Assert.AreEqual(0, "abc".CountStringOccurrences(""));
        Assert.IsTrue(StringExtensions.Contains("Hello", "hello", StringComparison.OrdinalIgnoreCase));
        Assert.IsFalse(StringExtensions.Contains(null, "a", StringComparison.Ordinal));
        // Reads the Description constructor argument back as a string, giving "Sell".
        Assert.AreEqual("Sell", ((TypedConstant?)ShopType.GetMethods().Single(m => m.Name == "Sell").GetAttribute("Description")!.ConstructorArguments[0]).GetValueOrDefault<string>());
        // A null TypedConstant yields the type's default, which is null for string.
        Assert.IsNull(((TypedConstant?)null).GetValueOrDefault<string>());
    }

    [TestMethod]
    public void MethodDeclarationExtensions_InspectTheMethodBody()
    {
        var sell = Method("Sell");
        bool nullCheck, conditional;

        Assert.IsTrue(sell.CheckMethodBody_AccessesMemberOnIdentifier("items", "Add"));
        Assert.IsFalse(sell.CheckMethodBody_AccessesMemberOnIdentifier("items", "Remove"));
        // Only one identifier needs to match: "stock" is absent from Sell, but item.Size is
        // present.
        Assert.IsTrue(sell.CheckMethodBody_AccessesMemberOnAnyIdentifier(new[] { "stock", "item" }, "Size"));
        // The predicate receives the invocation itself; items.Add(new Item()) has one argument.
        Assert.IsTrue(sell.CheckMethodBody_CallsMethodOnIdentifier("items", "Add", call => call.ArgumentList.Arguments.Count == 1));
        // A predicate that rejects every call makes an otherwise matching call count as absent.
        Assert.IsFalse(sell.CheckMethodBody_CallsMethodOnAnyIdentifier(new[] { "items" }, "Add", call => false));
        // The check sees only direct calls: Log calls Helper.Write itself, while Sell reaches
        // Write only through Log.
        Assert.IsTrue(Method("Log").CheckMethod_CallsMethod(Write, Model));
        Assert.IsFalse(sell.CheckMethod_CallsMethod(Write, Model));
        Assert.IsTrue(sell.CheckMethod_AccessesProperty(Size, Model));
        // Changed?.Invoke sets both flags, an if (Done != null) guard sets only the null-check
        // flag, and Log's bare Done() sets neither. The out variables are reused by every call.
        Assert.IsTrue(sell.CheckMethodBody_FiresEventOrCallDelegate("Changed", out nullCheck, out conditional) && nullCheck && conditional);
        Assert.IsTrue(Method("Guarded").CheckMethodBody_FiresEventOrCallDelegate("Done", out nullCheck, out conditional) && nullCheck && !conditional);
        Assert.IsTrue(Method("Log").CheckMethodBody_FiresEventOrCallDelegate("Done", out nullCheck, out conditional) && !nullCheck && !conditional);
        Assert.IsFalse(Method("Count").CheckMethodBody_FiresEventOrCallDelegate("Done", out nullCheck, out conditional));
        // Count has an expression body and Log a block, and each is returned in its own syntax
        // form.
        Assert.IsInstanceOfType<ArrowExpressionClauseSyntax>(Method("Count").BodyOrExpressionBody());
        Assert.IsInstanceOfType<BlockSyntax>(Method("Log").BodyOrExpressionBody());
    }

    [TestMethod]
    public void MethodSymbolExtensions_FindTheSyntaxAndCheckParameters()
    {
        var sell = (IMethodSymbol)Model.GetDeclaredSymbol(Method("Sell"))!;
        var inner = (IMethodSymbol)Model.GetDeclaredSymbol(Shop.Node("Shop").DescendantNodes().OfType<LocalFunctionStatementSyntax>().Single())!;
        var @void = Compilation.GetSpecialType(SpecialType.System_Void);
        var @int = Compilation.GetSpecialType(SpecialType.System_Int32);

        Assert.AreSame(Method("Sell"), sell.SingleSyntaxNode());
        // SingleSyntaxNode rejects a local function with an Exception whose message mentions local
        // functions; the variant on the next line accepts it.
        StringAssert.Contains(Assert.ThrowsException<Exception>(() => inner.SingleSyntaxNode()).Message, "local functions");
        Assert.IsInstanceOfType<LocalFunctionStatementSyntax>(inner.SingleSyntaxNodeAsMethodOrLocalFunction());
        Assert.AreEqual(1, Write.DescendantSyntaxNodesOfSingleSyntaxReference().Count(n => n is BlockSyntax));
        // The base type's methods come from metadata and have no syntax, so the result is empty
        // rather than an exception.
        Assert.IsFalse(ShopType.BaseType!.GetMethods().First().DescendantSyntaxNodesOfSingleSyntaxReference().Any());
        Assert.IsTrue(sell.CheckMethodParameters(type => type.SpecialType == SpecialType.System_Void, parameters => parameters.Length == 2));
        // Sell has two parameters, so the IsEmpty check rejects it.
        Assert.IsFalse(sell.CheckMethodParameters(null, parameters => parameters.IsEmpty));
        // Sell declares (Item, int) but the expected types are given as (int, Item), so the
        // comparison does not depend on parameter order.
        Assert.IsTrue(sell.CheckMethodParameters(@void, new ITypeSymbol[] { @int, ItemType }));
        // A single expected type against Sell's two parameters fails.
        Assert.IsFalse(sell.CheckMethodParameters(@void, new ITypeSymbol[] { ItemType }));
        Assert.IsFalse(sell.CheckMethodParameters(@int, null));
        Assert.IsTrue(Write.CheckMethodParameters(null, new ITypeSymbol[] { Compilation.GetSpecialType(SpecialType.System_String) }));
        Assert.IsFalse(Write.CheckMethodParameters(null, new ITypeSymbol[] { @int }));
    }

    [TestMethod]
    public void SyntaxNodeDescendantsExtensions_FindCreationsCallsAndAccesses()
    {
        var sell = Method("Sell").DescendantNodes().ToArray();
        var log = Method("Log").DescendantNodes().ToArray();
        // An object initializer without an argument list still reaches the argument predicate,
        // which sees zero arguments.
        var initialized = SyntaxFactory.ParseExpression("new Item { Size = 1 }").DescendantNodesAndSelf();

        Assert.IsTrue(sell.CheckDescendants_CreatesObject(type => type.ToString() == "Item", null));
        // Both creations in Sell, new Item() and the target-typed new(), take no arguments, so
        // requiring one argument fails.
        Assert.IsFalse(sell.CheckDescendants_CreatesObject(null, arguments => arguments.Count == 1));
        Assert.IsTrue(initialized.CheckDescendants_CreatesObject(null, arguments => arguments.Count == 0));
        Assert.IsTrue(initialized.CheckDescendants_CreatesObjectOfType(null, arguments => arguments.Count == 0, Model));
        // The count is two because the model resolves the target-typed new() to Item as well as
        // the explicit new Item().
        Assert.AreEqual(2, sell.GetObjectCreationSyntaxDescendants(ItemType, arguments => arguments.Count == 0, Model).Count());
        Assert.IsTrue(sell.CheckDescendants_CreatesObjectOfType(ItemType, null, Model));
        Assert.IsFalse(sell.CheckDescendants_CreatesObjectOfType(ShopType, null, Model));
        Assert.IsTrue(sell.CheckDescendants_CallsMethod("Add"));
        Assert.IsFalse(sell.CheckDescendants_CallsMethod("Remove"));
        Assert.IsTrue(sell.CheckDescendants_CallsMethod("Log"));
        Assert.IsTrue(sell.CheckDescendants_CallsMethod(ShopType.GetMethods().Single(m => m.Name == "Log"), Model));
        Assert.IsTrue(log.CheckDescendants_CallsStaticMethod("Helper", "Write"));
        Assert.IsFalse(log.CheckDescendants_CallsStaticMethod("Console", "Write"));
        Assert.IsTrue(sell.CheckDescendants_AccessesMemberWithName("Size"));
        // Sell reaches Write only through Log; recursiveOneLevel makes the check also search the
        // bodies of the methods Sell calls.
        Assert.IsFalse(sell.CheckDescendants_CallsMethod(Write, Model));
        Assert.IsTrue(sell.CheckDescendants_CallsMethod(Write, Model, recursiveOneLevel: true));
        Assert.IsTrue(sell.CheckDescendants_AccessesProperty(Size, Model));
        Assert.IsTrue(sell.GetIdentifiersOfType(ItemType, Model).Any(n => n.Identifier.Text == "item"));
        // The expected set leaves out Changed?.Invoke and the object creations, and AreEquivalent
        // ignores order.
        CollectionAssert.AreEquivalent(new[] { "Log", "Add", "WriteLine" }, sell.GetCalledMethods(Model).Select(m => m.Name).ToArray());
        // Accepts a bare identifier or a this-qualified member access, while a literal fails even
        // with a predicate that accepts everything.
        Assert.IsTrue(SyntaxFactory.ParseExpression("items").CheckNode_AsMemberAsIdentifier(n => n.Identifier.Text == "items"));
        Assert.IsTrue(SyntaxFactory.ParseExpression("this.items").CheckNode_AsMemberAsIdentifier(n => n.Identifier.Text == "items"));
        Assert.IsFalse(SyntaxFactory.ParseExpression("1").CheckNode_AsMemberAsIdentifier(n => true));
    }

    [TestMethod]
    public void CompilationHelpers_CountCommentsAndFindTypes()
    {
        // AddSyntaxTrees returns a new compilation, so the shared one keeps its single tree for
        // the other tests.
        var withAssemblyInfo = Compilation.AddSyntaxTrees(CSharpSyntaxTree.ParseText("// generated", path: "AssemblyInfo.cs"));

        // The three comments are the line comment, the block comment and the documentation comment
        // above items.
        Assert.AreEqual(3, CommentHelper.GetCommentCount(Compilation, CommentKind.All));
        Assert.AreEqual(1, CommentHelper.GetCommentCount(Compilation, CommentKind.MultiLineCommentTrivia));
        Assert.AreEqual(2, CommentHelper.GetCommentCount(Compilation, CommentKind.SingleLineCommentTrivia | CommentKind.SingleLineDocumentationCommentTrivia));
        // The added tree's comment raises the count to four.
        Assert.AreEqual(4, CommentHelper.GetCommentCount(withAssemblyInfo, CommentKind.All));
        // Excluding the file by a name that differs only in case brings the count back to three.
        Assert.AreEqual(3, CommentHelper.GetCommentCount(withAssemblyInfo, CommentKind.All, "assemblyinfo.CS"));
        Assert.AreSame(ItemType, Compilation.GetNamedTypeSymbol((BaseTypeDeclarationSyntax)Shop.Node("Item")));
        // BuiltInTypes is initialized from this compilation before Boolean is read.
        BuiltInTypes.InitWithCompilation(Compilation);
        Assert.AreEqual(SpecialType.System_Boolean, BuiltInTypes.Boolean.SpecialType);
    }
}
