// Stand-in for Buildalyzer's project analyzer and its build results (Buildalyzer is not
// served here): MSBuildWorkspace runs the project's design-time build once, which gives its
// sources and references; Build() reports what that build found.
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.MSBuild;

namespace Buildalyzer;

public class ProjectAnalyzer
{
    private MSBuildWorkspace? workspace;

    public ProjectAnalyzer(string projectFilePath)
    {
        ProjectFilePath = projectFilePath;
    }

    public string ProjectFilePath { get; }

    internal MSBuildWorkspace Workspace
    {
        get
        {
            if (workspace == null)
            {
                workspace = MSBuildWorkspace.Create();
                workspace.OpenProjectAsync(ProjectFilePath).Wait();
            }
            return workspace;
        }
    }

    /// <summary>
    /// In this stub, Build reuses the project MSBuildWorkspace loaded once, and Succeeded only
    /// checks for workspace Failure diagnostics; Buildalyzer instead runs an MSBuild design-time
    /// build on each call and reports that build's outcome.
    /// </summary>
    public IEnumerable<AnalyzerResult> Build()
    {
        return Workspace.CurrentSolution.Projects
            .Select(project => new AnalyzerResult(project, Workspace.Diagnostics))
            .ToArray();
    }
}

public class AnalyzerResult
{
    public AnalyzerResult(Project project, IEnumerable<WorkspaceDiagnostic> diagnostics)
    {
        ProjectFilePath = project.FilePath!;
        SourceFiles = project.Documents.Select(document => document.FilePath!).ToArray();
        References = project.MetadataReferences.Select(reference => reference.Display!).ToArray();
        Diagnostics = diagnostics.ToArray();
    }

    public string ProjectFilePath { get; }
    public string[] SourceFiles { get; }
    public string[] References { get; }
    public WorkspaceDiagnostic[] Diagnostics { get; }
    public bool Succeeded => Diagnostics.All(diagnostic => diagnostic.Kind != WorkspaceDiagnosticKind.Failure);

    public override string ToString()
    {
        return $"{ProjectFilePath}: build {(Succeeded ? "succeeded" : "failed")}, {SourceFiles.Length} source files, {References.Length} references"
            + string.Concat(Diagnostics.Select(diagnostic => Environment.NewLine + diagnostic));
    }
}
