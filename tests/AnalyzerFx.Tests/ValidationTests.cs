/*
 * Covers the test-environment and validation helpers. TestEnvHelper.ApplySetting reads a setting
 * from an environment variable or a run parameter. ValidationHelper checks folders, .csproj files,
 * compile errors and file contents. ClassDiagramValidator and ValidationReportHelper look for
 * Description-attributed methods, object creations, method calls and comment counts. Tests that
 * change shared state, the static Env properties and a process environment variable, restore it in
 * finally. The ValidationReportHelper tests compare analysis.Outcomes() and DetailedResult entries
 * with the reports their calls add, in order.
 */
using AnalyzerFx.TestEnv;
using AnalyzerFx.Validation;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace AnalyzerFx.Tests;

[TestClass]
public class ValidationTests
{
    /// <summary>
    /// MSTest sets this per test. It carries the run parameters that ApplySetting falls back to.
    /// </summary>
    public TestContext TestContext { get; set; }

    [TestMethod]
    public void ApplySetting_TakesTheEnvironmentVariableElseTheRunParameter()
    {
        // Env is static and shared with other tests, so the original RootPath is saved here and
        // put back in finally.
        var rootPath = Env.RootPath;
        try
        {
            TestEnvHelper.ApplySetting<string>(TestContext, "RootPath", value => Env.RootPath = value);
            TestEnvHelper.ApplySetting<bool>(TestContext, "AddObdaTroSuccessIndicator", value => Env.AddObdaTroSuccessIndicator = value);
            var count = 0;
            // The environment variable is not yet set, so 7 must come from the run parameters.
            // After it is set to "9", the same key yields 9: the environment variable takes
            // precedence.
            TestEnvHelper.ApplySetting<int>(TestContext, "AnalyzerFxTests_Count", value => count = value);
            Environment.SetEnvironmentVariable("AnalyzerFxTests_Count", "9");
            var fromEnvironment = 0;
            TestEnvHelper.ApplySetting<int>(TestContext, "AnalyzerFxTests_Count", value => fromEnvironment = value);
            // A key found in neither source never invokes the callback, so Assert.Fail is never
            // reached.
            TestEnvHelper.ApplySetting<string>(TestContext, "AnalyzerFxTests_Missing", value => Assert.Fail("no setting"));

            Assert.AreEqual("tests/Solutions", Env.RootPath);
            Assert.IsTrue(Env.AddObdaTroSuccessIndicator);
            Assert.AreEqual(7, count);
            Assert.AreEqual(9, fromEnvironment);
            // double is not a supported target type, so the call throws NotSupportedException even
            // though "9" would parse.
            Assert.ThrowsException<NotSupportedException>(() => TestEnvHelper.ApplySetting<double>(TestContext, "AnalyzerFxTests_Count", value => { }));
        }
        finally
        {
            // Setting the variable to null removes it from the process environment.
            Environment.SetEnvironmentVariable("AnalyzerFxTests_Count", null);
            Env.RootPath = rootPath;
            Env.AddObdaTroSuccessIndicator = false;
        }
    }

    [TestMethod]
    public void ValidationHelper_ChecksTheFolderItsSingleProjectAndCompileErrors()
    {
        // A fresh temporary folder per run keeps project files from earlier runs out of the
        // search.
        var folder = Directory.CreateTempSubdirectory().FullName;

        StringAssert.Contains(Assert.ThrowsException<Exception>(() => ValidationHelper.ThrowIfDirectoryDoesNotExist(folder + "/none")).Message, "/none\" does not exist");
        ValidationHelper.ThrowIfDirectoryDoesNotExist(folder);
        // The search is recursive: once B.csproj is added in a subfolder, the single-project
        // lookup fails as ambiguous.
        StringAssert.StartsWith(Assert.ThrowsException<Exception>(() => ValidationHelper.GetSingleCsprojAtPathRecursive(folder)).Message, "No .csproj file found");
        File.WriteAllText(Path.Combine(folder, "A.csproj"), "");
        Assert.AreEqual(Path.Combine(folder, "A.csproj"), ValidationHelper.GetSingleCsprojAtPathRecursive(folder));
        File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(folder, "sub")).FullName, "B.csproj"), "");
        StringAssert.StartsWith(Assert.ThrowsException<Exception>(() => ValidationHelper.GetSingleCsprojAtPathRecursive(folder)).Message, "More than one .csproj file found");

        ValidationHelper.ThrowIfHasCompilationErrors(Compiled.Analysis("class A { }").Compilation);
        // Two errors: CS0029 at column 19, where "" is assigned to int, and CS0246 at column 23,
        // where B is an unknown type. The message is expected to list CS0246 first.
        var message = Assert.ThrowsException<Exception>(() => ValidationHelper.ThrowIfHasCompilationErrors(Compiled.Analysis("class A { int a = \"\"; B b; }").Compilation)).Message;
        StringAssert.StartsWith(message, "The project does not build. Errors detected during compilation: \r\nFile0.cs(1,23): error CS0246");
        StringAssert.Contains(message, Environment.NewLine + "File0.cs(1,19): error CS0029");
    }

    [TestMethod]
    public void ClassDiagramValidator_FindsADiagramContainingAllClassNames()
    {
        var both = Path.GetTempFileName();
        var one = Path.GetTempFileName();
        File.WriteAllText(both, "<Class Name=\"Inventory.Hammer\" /><Class Name=\"Inventory.Storage\" />");
        File.WriteAllText(one, "<Class Name=\"Inventory.Hammer\" />");
        // "inventory.hammer" differs in case from the file text, yet the match succeeds, so the
        // comparison ignores case.
        var names = new[] { "inventory.hammer", "Inventory.Storage" };

        Assert.IsTrue(ValidationHelper.FileContainsStrings(both, names));
        Assert.IsFalse(ValidationHelper.FileContainsStrings(one, names));
        // Passes when any single diagram holds every name; the file with only Hammer fails on its
        // own.
        Assert.IsTrue(ClassDiagramValidator.OneOfTheDiagramsContainAllClassNames(names, new[] { one, both }));
        Assert.IsFalse(ClassDiagramValidator.OneOfTheDiagramsContainAllClassNames(names, new[] { one }));
    }

    /// <summary>
    /// Make carries Description("Create"), creates a Product and calls Use. A carries "Twice", and
    /// the private C carries "alias".
    /// </summary>
    private const string Factory = """
        using System.ComponentModel;
        public class Factory
        {
            [Description("Create")] public Product Make() { var product = new Product(); product.Use(); return product; }
            [Description("Twice")] public void A() { }
            [Description("alias")] void C() { }
        }
        public class Product { public void Use() { } }
        """;

    [TestMethod]
    public void ValidationReportHelper_FindsTheDescriptionAttributedMethod()
    {
        // The second file puts "twice" on B, so together with A the "Twice" value matches two
        // methods.
        var analysis = Compiled.Analysis(Factory, "public class Other { [System.ComponentModel.Description(\"twice\")] void B() { } }");
        var helper = new ValidationReportHelper(analysis);

        Assert.AreEqual("Make", helper.ValidateGetSingle_DesciptionAttributedMethod("CREATE", false).Name);
        Assert.IsNull(helper.ValidateGetSingle_DesciptionAttributedMethod("Missing", false));
        // Passing true makes a missing method a success whose text has the "[Non-mandatory
        // condition]" prefix, as checked on report 2.
        Assert.IsNull(helper.ValidateGetSingle_DesciptionAttributedMethod("Missing", true));
        // The lookup falls back to the alias list and finds C through "alias", again ignoring
        // case.
        Assert.AreEqual("C", helper.ValidateGetSingle_DesciptionAttributedMethod("Missing", new[] { "Alias" }).Name);
        Assert.IsNull(helper.ValidateGetSingle_DesciptionAttributedMethod("Twice", (string[])null));
        var merged = helper.ValidateGetMerged_DescriptionAttributedMethods("Create");
        Assert.IsFalse(helper.ValidateGetMerged_DescriptionAttributedMethods("Twice").isSequenced);
        Assert.IsFalse(helper.ValidateGetMerged_DescriptionAttributedMethods("Missing").isSequenced);

        Assert.AreEqual("+-++??-", analysis.Outcomes());
        Assert.AreEqual("[Non-mandatory condition]The project must contain a function decorated with the Description(\"Missing\") attribute", analysis.AnalysisReport[2].DetailedResult);
        // Split(':')[1] takes the text after the first colon, so the duplicate report's text has a
        // prefix. Its outcome at that position is '?'.
        Assert.AreEqual("The Description(\"Twice\") attribute can appear in only one place in the project", analysis.AnalysisReport[5].DetailedResult.Split(':')[1]);
        // The merged result for "Create" names Make, comes from File0.cs and includes the object
        // creation in Make's body.
        Assert.IsTrue(merged.isSequenced);
        Assert.AreEqual("Make", merged.mergedId);
        Assert.AreEqual("File0.cs", merged.syntaxTreeOfSingleMethod.FilePath);
        Assert.IsTrue(merged.mergedSyntaxNodes.OfType<ObjectCreationExpressionSyntax>().Any());
    }

    [TestMethod]
    public void ValidationReportHelper_ChecksCreatedObjectsCallsAndComments()
    {
        var analysis = Compiled.Analysis(Factory);
        var helper = new ValidationReportHelper(analysis);
        var make = analysis.Node("Factory.Make");
        // The semantic model must come from Make's own syntax tree so that the created objects can
        // be bound to their types.
        var model = analysis.Compilation.GetSemanticModel(make.SyntaxTree);

        helper.ValidateCreatesObjectOfType(make.DescendantNodes(), "Product", "Make", null, model);
        helper.ValidateCreatesObjectOfType(make.DescendantNodes(), "Factory", "Make", null, model);
        helper.ValidateCreatesObjectOfAnyType(make.DescendantNodes(), new[] { "Factory", "Product" }, "Make", null, model);
        Assert.IsTrue(helper.ValidateCallsMethod(make.DescendantNodes(), "Use", "Make"));
        Assert.IsFalse(helper.ValidateCallsMethod(make.DescendantNodes(), "Drop", "Make"));
        helper.Validate_HasEnoughComments();
        // Compilations are immutable, so AddSyntaxTrees returns a new one, which is assigned back
        // for the next check.
        analysis.Compilation = analysis.Compilation.AddSyntaxTrees(CSharpSyntaxTree.ParseText(string.Concat(Enumerable.Repeat("// comment\n", 10)), path: "AssemblyInfo.cs"));
        helper.Validate_HasEnoughComments();
        analysis.Compilation = analysis.Compilation.AddSyntaxTrees(CSharpSyntaxTree.ParseText(string.Concat(Enumerable.Repeat("/* comment */\n", 10)), path: "Comments.cs"));
        helper.Validate_HasEnoughComments();

        // Creating Product passes, creating Factory fails, and creating any of the two passes.
        // Calling Use passes and calling Drop fails. The comment check fails with no comments and
        // with ten line comments in AssemblyInfo.cs, and passes only after ten block comments are
        // added in Comments.cs.
        Assert.AreEqual("+-++---+", analysis.Outcomes());
        Assert.AreEqual("The Make function instantiates the Product class.", analysis.AnalysisReport[0].DetailedResult);
        Assert.AreEqual("The Make function instantiates one of the Factory,Product classes.", analysis.AnalysisReport[2].DetailedResult);
        // An empty list of type names is rejected with ArgumentException.
        Assert.ThrowsException<ArgumentException>(() => helper.ValidateCreatesObjectOfAnyType(make.DescendantNodes(), new string[0], "Make", null, model));
    }
}
