/*
 * Runs the programs' jobs end to end on the small solutions stored beside the tests and checks
 * what they print or throw. Runner tests invoke the entry point of the assembly that defines
 * Analysis with a job name and a solution path, and capture the console through Printed. Other
 * tests call the loaders directly, run a config's Execute before reporting its results, or call
 * the ValidationHelper_Unused assertions. Console.Out is process-wide state, so Printed swaps it
 * for a writer and restores it.
 */
using System.Reflection;
using AnalyzerFx.Analyzer;
using AnalyzerFx.Helpers;
using AnalyzerFx.Reporting;
using AnalyzerFx.Test;
using AnalyzerFx.Validation;
using ConsoleApp1;

namespace AnalyzerFx.Tests;

/// <summary>
/// The programs' jobs, run on the small student solutions under tests/Solutions.
/// </summary>
[TestClass]
public class JobTests
{
    /// <summary>
    /// Four levels up from a build folder such as
    /// tests/AnalyzerFx.Tests/bin/Debug/&lt;framework&gt;/ is tests, so "Equipment" maps to
    /// tests/Solutions/Equipment/Equipment.sln. GetFullPath removes the ".." segments, which lets
    /// the result be compared with the printed path.
    /// </summary>
    public static string Solution(string name) =>
        Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../Solutions", name, name + ".sln"));

    /// <summary>
    /// The project sits in a folder of the same name next to the solution, e.g.
    /// Solutions/Hello/Hello/Hello.csproj.
    /// </summary>
    public static string Project(string name) => Path.Combine(Path.GetDirectoryName(Solution(name))!, name, name + ".csproj");

    private static string Printed(Action action)
    {
        var output = new StringWriter();
        var original = Console.Out;
        Console.SetOut(output);
        // The finally block restores the console even when the action throws, as the RuleException
        // test expects, so later tests write to the real console again.
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(original);
        }
        return output.ToString();
    }

    /// <summary>
    /// Main takes one string[] parameter, so args is wrapped as the single element of the invoke
    /// array. Reflection wraps anything Main throws in a TargetInvocationException.
    /// </summary>
    private static string RunRunner(params string[] args) =>
        Printed(() => typeof(Analysis).Assembly.EntryPoint!.Invoke(null, new object[] { args }));

    [TestMethod]
    public void Runner_Equipment_ReportsEveryConditionOfAMatchingSolution()
    {
        // The job name comes first and the solution path second.
        var output = RunRunner("Equipment", Solution("Equipment"));

        StringAssert.Contains(output, "Equipment.csproj: build succeeded");
        // The full solution path is printed on a line of its own.
        StringAssert.Contains(output, Solution("Equipment") + Environment.NewLine);
        StringAssert.Contains(output, "The [Inventory.EquipmentBase] satisfies the following conditions: [Class, Directly inherits from the System.Object class (has no base class), Implements the IEquipment interface]. Registered as [BASE].");
        StringAssert.Contains(output, "[Inventory.EquipmentBase] as [BASE] satisfy these conditions: [Abstract]");
        StringAssert.Contains(output, "The [Inventory.EquipmentBase.Name] satisfies");
        StringAssert.Contains(output, "[Inventory.Hammer] as [Class, Derived class of EquipmentBase] satisfy these conditions: [Overrides the getter of the Name property of the base class]");
        StringAssert.Contains(output, "The [Inventory.Screen] satisfies the following conditions: [Class, Derived class of OldEquipment.DisplayBase, Implements the IEquipment interface].");
        StringAssert.Contains(output, "[Inventory.Storage] as [Class, Contains a collection member of type IEquipment.] satisfy these conditions: [Iterates through a IEquipment collection]");
    }

    [TestMethod]
    public void Runner_Equipment_ReportsWhatAFaultySolutionLacks()
    {
        // The Faulty solution is run under the Equipment job, and the output names the conditions
        // it fails.
        var output = RunRunner("Equipment", Solution("Faulty"));

        StringAssert.Contains(output, "More than one element satisfies the following conditions: [Class, Directly inherits from the System.Object class (has no base class), Implements the IEquipment interface].");
        StringAssert.Contains(output, "None of the following conditions are satisfied: [Class, Derived class of OldEquipment.DisplayBase, Implements the IEquipment interface].");
        StringAssert.Contains(output, "None of the following conditions are satisfied: [Class, Contains a collection member of type IEquipment.].");
    }

    [TestMethod]
    public void Runner_Template_FindsTheTemplateMethodAndTheSubclassCompletingIt()
    {
        var output = RunRunner("Template", Solution("Template"));

        StringAssert.Contains(output, "The [TimedOperations] satisfies the following conditions: [Class, Is type TimedOperations].");
        StringAssert.Contains(output, "[TimedOperations.Run()] as [Method, Template method] satisfy these conditions: [Template method]");
        StringAssert.Contains(output, "[Stopwatch] as [Class, Derived class of TimedOperations] satisfy these conditions: [Completes the template method of its base]");
    }

    [TestMethod]
    public void Runner_Form_ReportsTheFormsDesign()
    {
        var output = RunRunner("Form", Solution("Forms"));

        StringAssert.Contains(output, "The [IForm] satisfies the following conditions: [Interface, Is type IForm]. Registered as [INTERFACE].");
        StringAssert.Contains(output, "[Shape] as [INTERN_BASE] satisfy these conditions: [Abstract]");
        StringAssert.Contains(output, "The [Shape.Category] satisfies the following conditions: [Method, Abstract and Returns a System.String type or \"Has a property getter of type System.String]. Registered as [CATEGORY_METHOD].");
        StringAssert.Contains(output, "The [Shape.Area()] satisfies");
        StringAssert.Contains(output, "[Circle] as [Class, Derived class of Shape] satisfy these conditions: [Overrides the Area method of the base class]");
        StringAssert.Contains(output, "[Circle] as [Class, Derived class of Shape] satisfy these conditions: [Overrides the getter of the Category property of the base class]");
        StringAssert.Contains(output, "The [Editbox] satisfies the following conditions: [Class, Derived class of Controls.Textbox, Implements the IForm interface]. Registered as [EXTERN_BASE].");
        StringAssert.Contains(output, "[Canvas] as [COLLECTOR] satisfy these conditions: [Iterates through a IForm collection]");
    }

    [TestMethod]
    public void Runner_Form_ThrowsRuleExceptionWithoutIFormInterface()
    {
        // The RuleException thrown by the job reaches the test only as the inner exception of the
        // reflection wrapper.
        var exception = Assert.ThrowsException<TargetInvocationException>(() => RunRunner("Form", Solution("Hello")));

        Assert.IsInstanceOfType<RuleException>(exception.InnerException);
    }

    [TestMethod]
    public void Runner_FormTest_PrintsTheEditboxClass()
    {
        var output = RunRunner("FormTest", Solution("Forms"));

        // Surrounding the name with newlines checks that "Editbox" is printed on a line by itself.
        StringAssert.Contains(output, Environment.NewLine + "Editbox" + Environment.NewLine);
    }

    [TestMethod]
    public void Runner_Hello_FindsTheClassImplementingEmptyInterface()
    {
        var output = RunRunner("Hello", Solution("Hello"));

        StringAssert.Contains(output, "The [Hello.EmptyInterface] satisfies the following conditions: [Interface, Is type EmptyInterface].");
        StringAssert.Contains(output, "The [Hello.HelloWorld] satisfies the following conditions: [Class, Implements the EmptyInterface interface].");
    }

    [TestMethod]
    public void GradingTest_DoReport_FailsWithTheUnmetConditions()
    {
        // Execute must run before AllResults is read for the report.
        var check = new EquipmentConfig(AnalysisLoader.SingleProjectFromSolutionPath(Solution("Faulty")));
        check.Execute();

        // DoReport throws AssertFailedException when a condition fails, and its message numbers
        // every step, satisfied ones included, since includeSuccessfulSteps is true.
        var message = Assert.ThrowsException<AssertFailedException>(() => Reporter.DoReport(check.AllResults(), includeSuccessfulSteps: true, reportIfNoIssuesFound: false)).Message;

        StringAssert.Contains(message, "The task did not meet at least one validation condition.");
        StringAssert.Contains(message, "\t1. Satisfied condition: The [Inventory.IEquipment] satisfies the following conditions: [Interface].");
        StringAssert.Contains(message, "\t2. Unsatisfied condition: More than one element satisfies");
    }

    [TestMethod]
    public void AnalysisFromCsprojPath_CompilesTheProjectWithItsReferences()
    {
        var analysis = AnalysisLoader.AnalysisFromCsprojPath(Project("Hello"));

        Assert.AreEqual(Project("Hello"), analysis.Path);
        Assert.AreEqual("HelloWorld", analysis.GetClasses().Single().Identifier.Text);
        // A project without errors yields an empty string.
        Assert.AreEqual("", analysis.Compilation.GetCompilationErrorsAsString());
    }

    [TestMethod]
    public void ConsoleApp1_SingleProjectFromSolutionPath_PrintsBuildResultAndCompilerErrors()
    {
        // Broken builds successfully yet has a compiler error at (3,25), and the loader prints
        // both.
        var output = Printed(() => AnalysisLoader_2.SingleProjectFromSolutionPath(Solution("Broken")));

        StringAssert.Contains(output, "Broken.csproj: build succeeded");
        StringAssert.Contains(output, "Broken.cs(3,25): error CS0029");
    }

    [TestMethod]
    public void ConsoleApp1_CompileAndGetCompilationFromCsprojPath_ReturnsTheCompilationWithItsErrors()
    {
        // The compilation is assigned inside the lambda because Printed returns only the captured
        // text.
        Compilation compilation = null;
        var output = Printed(() => compilation = AnalysisLoader_2.CompileAndGetCompilationFromCsprojPath(Project("Broken")));

        StringAssert.Contains(output, "error CS0029");
        // Broken has exactly one error diagnostic.
        Assert.AreEqual("CS0029", compilation.GetDiagnostics().Single(d => d.Severity == DiagnosticSeverity.Error).Id);
    }

    [TestMethod]
    public void ValidationHelper_Unused_PassesASolutionWithOneInterfaceAndOneAbstractBase()
    {
        // Equipment has one interface and one abstract base class implementing it, so none of the
        // three assertions throws.
        var context = AnalysisLoader.CompilationContextFromCsprojPath(Project("Equipment"));
        var interfaceNode = context.Interfaces.Nodes.Single();

        ValidationHelper_Unused.AssertHasExactlyOneInterface(context);
        ValidationHelper_Unused.AssertHasExactlyOneBaseClass_That_ImplementsInterface(context, interfaceNode);
        ValidationHelper_Unused.AssertIsBaseClassAbstract(context, interfaceNode);
    }

    [TestMethod]
    public void ValidationHelper_Unused_FailsEachAssertionOnASolutionBreakingIt()
    {
        // Each solution breaks one assertion: Broken has no interface, Faulty has two base classes
        // implementing IEquipment, and Hello's implementing class is not abstract.
        var broken = AnalysisLoader.CompilationContextFromCsprojPath(Project("Broken"));
        var faulty = AnalysisLoader.CompilationContextFromCsprojPath(Project("Faulty"));
        var hello = AnalysisLoader.CompilationContextFromCsprojPath(Project("Hello"));

        StringAssert.Contains(Assert.ThrowsException<AssertFailedException>(() => ValidationHelper_Unused.AssertHasExactlyOneInterface(broken)).Message,
            "No interface exists in the project");
        StringAssert.Contains(Assert.ThrowsException<AssertFailedException>(() => ValidationHelper_Unused.AssertHasExactlyOneBaseClass_That_ImplementsInterface(faulty, faulty.Interfaces.Nodes[0])).Message,
            "There is more than one (base) class in the project that implements the IEquipment interface");
        StringAssert.Contains(Assert.ThrowsException<AssertFailedException>(() => ValidationHelper_Unused.AssertIsBaseClassAbstract(hello, hello.Interfaces.Nodes[0])).Message,
            "The (base) class in the project that implements the EmptyInterface interface is not abstract");
    }
}
