/*
 * Exercises the reporting layer of the analyzer: Reporter.DoReport, which turns a list of reports
 * into an MSTest failure, an inconclusive result or a pass, and the Analysis and Group helpers
 * that append entries to AnalysisReport. Most tests build an Analysis from source text with
 * Compiled.Analysis and run fetch, filter or assess calls. They then compare analysis.Outcomes(),
 * one character per report in the order reported, and each DetailedResult against expected values.
 * The TaskContextScope tests check that reports made inside the using block carry the task name as
 * a prefix and later ones do not.
 */
using AnalyzerFx.Analyzer;
using AnalyzerFx.Helpers;
using AnalyzerFx.Predicates;
using AnalyzerFx.Reporting;
using AnalyzerFx.Types;

namespace AnalyzerFx.Tests;

[TestClass]
public class ReportingTests
{
    /// <summary>
    /// One shared report per outcome kind. The failure text holds generic angle brackets so the
    /// numbering test can check that they come back as "List of IEquipment".
    /// </summary>
    private static readonly Report Met = SimpleReport.CreateForSuccess("met", null);
    private static readonly Report Unmet = SimpleReport.CreateForFailure("List<IEquipment> unmet", null);
    private static readonly Report Undecided = SimpleReport.CreateForInconclusive("undecided", null);
    private static readonly Report Indicator = SimpleReport.CreateForIndicator("indicator", null);

    [TestMethod]
    public void DoReport_FailsOrMarksInconclusiveByOutcome()
    {
        // Precedence as asserted: an inconclusive report wins over a failure, a failure still
        // fails when an indicator is present, and success plus an indicator gives an inconclusive
        // result rather than a pass.
        StringAssert.Contains(Assert.ThrowsException<AssertFailedException>(() => Reporter.DoReport(new[] { Met, Unmet, Undecided }, true, true)).Message,
            "the result is inconclusive");
        StringAssert.Contains(Assert.ThrowsException<AssertFailedException>(() => Reporter.DoReport(new[] { Met, Unmet, Indicator }, true, true)).Message,
            "did not meet at least one validation condition");
        StringAssert.Contains(Assert.ThrowsException<AssertInconclusiveException>(() => Reporter.DoReport(new[] { Met, Indicator }, true, true)).Message,
            "met all of the following validation conditions");
        // With both boolean arguments false, the inconclusive message still ends with the
        // indicator's text after "failed." and a newline.
        StringAssert.EndsWith(Assert.ThrowsException<AssertInconclusiveException>(() => Reporter.DoReport(new[] { Met, Indicator }, false, false)).Message,
            "failed. indicator" + Environment.NewLine);
        // With only successful reports, DoReport returns without throwing, so the test passes.
        Reporter.DoReport(new[] { Met }, true, false);
    }

    [TestMethod]
    public void DoReport_NumbersTheListedConditionsAndRewritesGenericBrackets()
    {
        var all = Assert.ThrowsException<AssertFailedException>(() => Reporter.DoReport(new[] { Met, Indicator, Unmet }, true, false)).Message;
        var failedOnly = Assert.ThrowsException<AssertFailedException>(() => Reporter.DoReport(new[] { Met, Unmet }, false, false)).Message;

        // Numbering counts every report. The indicator is listed without a number but uses up 2,
        // so the unmet condition is numbered 3.
        StringAssert.EndsWith(all, "\t1. Satisfied condition: met" + Environment.NewLine + "indicator" + Environment.NewLine
            + "\t3. Unsatisfied condition: List of IEquipment unmet" + Environment.NewLine);
        // With the first flag false, only the failed condition is listed, and it is renumbered 1.
        // The header line ends in a literal "\r\n" while the last line uses Environment.NewLine.
        StringAssert.EndsWith(failedOnly, "Conditions:\r\n\t1. Unsatisfied condition: List of IEquipment unmet" + Environment.NewLine);
    }

    [TestMethod]
    public void ReportSimple_ReportsEachOutcomeInTheTaskContextScope()
    {
        var analysis = new Analysis();
        // Disposing the scope at the closing brace ends the prefix, so "h", reported afterwards,
        // has no "Task 1: ".
        using (new TaskContextScope(analysis, "Task 1"))
        {
            analysis.ReportSimpleSuccess("a");
            analysis.ReportSimpleFailure("b");
            // Inconclusive simple reports get a fixed lead-in ending in "inconclusive:", with no
            // space before "c".
            analysis.ReportSimpleInconclusive("c");
            analysis.ReportSimpleIndicator("d");
            analysis.ReportSimple(false, "e");
            // As asserted below, this call is recorded as inconclusive ('?') with the text
            // "several". The next call, with both flags false, is recorded as a failure with the
            // text "g".
            analysis.ReportSimple(true, "several", true, "f");
            analysis.ReportSimple(false, "several", false, "g");
        }
        analysis.ReportSimple(true, "h");

        Assert.AreEqual("+-?i-?-+", analysis.Outcomes());
        CollectionAssert.AreEqual(new[] { "Task 1: a", "Task 1: b", "Task 1: The following condition is met in multiple places, the result is inconclusive:c",
            "Task 1: d", "Task 1: e", "Task 1: several", "Task 1: g", "h" }, analysis.AnalysisReport.Select(r => r.DetailedResult).ToArray());
    }

    [TestMethod]
    public void GetSingle_AddReport_ReturnsTheSingleItemAndReportsTheCount()
    {
        var analysis = new Analysis();

        // Empty input gives null and a failure; one item is returned with a success; two items
        // give null and an inconclusive report. Empty input with notFoundIsSuccess is a success
        // whose text gains the "[Non-mandatory condition]" prefix.
        Assert.IsNull(analysis.GetSingle_AddReport(new string[0], "one item"));
        Assert.AreEqual("a", analysis.GetSingle_AddReport(new[] { "a" }, "one item"));
        Assert.IsNull(analysis.GetSingle_AddReport(new[] { "a", "b" }, "one item"));
        Assert.IsNull(analysis.GetSingle_AddReport(new string[0], "one item", notFoundIsSuccess: true));

        Assert.AreEqual("-+?+", analysis.Outcomes());
        Assert.AreEqual("[Non-mandatory condition]one item", analysis.AnalysisReport[3].DetailedResult);
    }

    private const string Source = "interface I { }\nclass A : I { }\nclass B : I { void M() { } }\nclass C { }";

    [TestMethod]
    public void Fetch_PicksOutInterfacesAndMembers()
    {
        // Includes a nested interface D and four members of C: a setter-only P, an
        // expression-bodied Q, an auto-getter R and a method M.
        var analysis = Compiled.Analysis("interface A { }\nnamespace N { interface B { } class C { interface D { } int P { set { } } int Q => 1; int R { get; } void M() { } } }");
        string[] Names(Group group) => group.Nodes.Select(SyntaxHelper.Identify).ToArray();

        // FetchInterfaces includes the nested D; FetchUnnestedInterfaces leaves it out. The
        // getter-or-method fetch returns M, Q and R but not the setter-only P.
        CollectionAssert.AreEqual(new[] { "A", "B", "D" }, Names(analysis.FetchInterfaces()));
        CollectionAssert.AreEqual(new[] { "A", "B" }, Names(analysis.FetchUnnestedInterfaces()));
        CollectionAssert.AreEqual(new[] { "M", "Q", "R" }, Names(analysis.FetchGetterOrMethodOfClass(analysis.Node("C"))));
        CollectionAssert.AreEqual(new[] { "M" }, Names(analysis.FetchMethodOfClass(analysis.Node("C"))));
        Assert.AreEqual(3, analysis.GetInterfaces().Length);
    }

    [TestMethod]
    public void FoundSingle_ReportsNoneOneOrSeveralAndLabelsTheOne()
    {
        var analysis = Compiled.Analysis(Source);
        var classes = analysis.FetchClasses();

        // No match gives null and a failure, one match gives the node and a success, and two
        // matches (A and B implement I) give null and a failure.
        Assert.IsNull(classes.Filter(new IsType(new NamedType("Z"))).FoundSingle());
        var a = classes.Filter(new IsType(new NamedType("A"))).FoundSingle("LABEL");
        Assert.IsNull(classes.Filter(new HasInterface(new NamedType("I"))).FoundSingle());
        // A null label with the message "override" makes that text the whole DetailedResult.
        analysis.FetchMethodOfClass(analysis.Node("B")).FoundSingle(null, "override");

        // Looking up the label through Fetch or FetchLabel returns the same node instance that
        // FoundSingle returned.
        Assert.AreSame(a, analysis.Fetch("LABEL"));
        Assert.AreSame(a, analysis.FetchLabel("LABEL").Nodes.Single());
        Assert.AreEqual("-+-+", analysis.Outcomes());
        CollectionAssert.AreEqual(new[] {
            "None of the following conditions are satisfied: [Class, Is type Z].",
            "The [A] satisfies the following conditions: [Class, Is type A]. Registered as [LABEL].",
            "More than one element satisfies the following conditions: [Class, Implements the I interface].",
            "override" }, analysis.AnalysisReport.Select(r => r.DetailedResult).ToArray());
        // StartingCodeLine is zero-based: A is on the second line of Source and is reported as 1.
        Assert.AreEqual("File0.cs", analysis.AnalysisReport[1].FilePath);
        Assert.AreEqual(1, analysis.AnalysisReport[1].StartingCodeLine);
    }

    [TestMethod]
    public void Assess_ReportsEachNodeAgainstThePredicate()
    {
        var analysis = Compiled.Analysis(Source);

        // Assess adds one report per node: A and B pass, C fails. The single method of B adds a
        // fourth report, which passes.
        analysis.FetchClasses().Assess(new HasInterface(new NamedType("I")));
        analysis.FetchMethodOfClass(analysis.Node("B")).Assess(new MethodReturnsType(new NamedType("Void")));

        Assert.AreEqual("++-+", analysis.Outcomes());
        CollectionAssert.AreEqual(new[] {
            "[A] as [Class] satisfy these conditions: [Implements the I interface]",
            "[B] as [Class] satisfy these conditions: [Implements the I interface]",
            "[C] as [Class] does not satisfy these conditions: [Implements the I interface]",
            "[B.M()] as [Method] satisfy these conditions: [Returns a Void type]" }, analysis.AnalysisReport.Select(r => r.DetailedResult).ToArray());
        // C is on the fourth line of Source, so its zero-based StartingCodeLine is 3.
        Assert.AreEqual(3, analysis.AnalysisReport[2].StartingCodeLine);
        // A message argument replaces the generated text of each report; only the last report is
        // checked.
        analysis.FetchClasses().Assess(new HasInterface(new NamedType("I")), "own message");
        Assert.AreEqual("own message", analysis.AnalysisReport.Last().DetailedResult);
    }

    [TestMethod]
    public void AssessSimpleReport_ReportsTheConditionOnTheGroupInTheTaskContext()
    {
        var analysis = Compiled.Analysis(Source);
        var classes = analysis.FetchClasses();

        using (new TaskContextScope(analysis, "Task"))
        {
            // The predicate is evaluated once over the whole group, adding one report per call.
            // Source has three classes, so the first call passes and the second fails.
            classes.AssessSimpleReport(nodes => nodes.Count == 3, "three classes");
            classes.AssessSimpleReport(nodes => nodes.Count == 2, "two classes");
        }

        Assert.AreEqual("+-", analysis.Outcomes());
        Assert.AreEqual("Task: two classes", analysis.AnalysisReport[1].DetailedResult);
        // A null predicate or a null message is rejected with ArgumentNullException.
        Assert.ThrowsException<ArgumentNullException>(() => classes.AssessSimpleReport(null, "x"));
        Assert.ThrowsException<ArgumentNullException>(() => classes.AssessSimpleReport(_ => true, null));
    }
}
