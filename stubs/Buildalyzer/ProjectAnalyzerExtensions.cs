// Stand-in for Buildalyzer.Workspaces (not served here): the Roslyn workspace of an analyzed project.
using Microsoft.CodeAnalysis;

namespace Buildalyzer.Workspaces;

public static class ProjectAnalyzerExtensions
{
    public static Workspace GetWorkspace(this ProjectAnalyzer analyzer)
    {
        return analyzer.Workspace;
    }
}
