using AnalyzerFx.Analyzer;
using AnalyzerFx.Helpers;
using Microsoft.CodeAnalysis.CSharp;

namespace AnalyzerFx.Tests;

/// <summary>
/// Student code compiled in memory (File0.cs, File1.cs, ...) against the runtime's System assemblies.
/// </summary>
public static class Compiled
{
    /// <summary>
    /// Only runtime files named System*.dll are referenced. System.Private.CoreLib matches, while
    /// netstandard.dll and mscorlib.dll do not.
    /// </summary>
    private static readonly MetadataReference[] References = Directory
        .GetFiles(Path.GetDirectoryName(typeof(object).Assembly.Location)!, "System*.dll")
        .Select(path => MetadataReference.CreateFromFile(path)).ToArray();

    /// <summary>
    /// Sources are named by position: the first is File0.cs, the second File1.cs.
    /// </summary>
    public static Analysis Analysis(params string[] sources) => new()
    {
        Compilation = CSharpCompilation.Create("Student",
            sources.Select((source, i) => CSharpSyntaxTree.ParseText(source, path: $"File{i}.cs")), References,
            new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary))
    };

    /// <summary>
    /// The declaration named by a dotted path of declared names, e.g. "Shape.Area".
    /// </summary>
    public static SyntaxNode Node(this Analysis analysis, string path) =>
        path.Split('.').Aggregate(analysis.Compilation.SyntaxTrees.First().GetRoot(),
            (node, name) => node.DescendantNodes().First(n => SyntaxHelper.Identify(n) == name));

    /// <summary>
    /// One character per report, in report order. Inconclusive is tested first, then indicator, so
    /// "+-?" means pass, fail, inconclusive.
    /// </summary>
    public static string Outcomes(this Analysis analysis) =>
        string.Concat(analysis.AnalysisReport.Select(r => r.Inconclusive ? "?" : r.IsIndicator ? "i" : r.Success ? "+" : "-"));
}
