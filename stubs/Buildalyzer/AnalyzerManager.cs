// Stand-in for Buildalyzer's AnalyzerManager (Buildalyzer is not served here): keeps the
// projects to analyze, taken one by one or from a solution file, keyed by project file path.
using Microsoft.VisualStudio.SolutionPersistence.Serializer;

namespace Buildalyzer;

public class AnalyzerManager
{
    private readonly Dictionary<string, ProjectAnalyzer> projects = new();

    public AnalyzerManager()
    {
    }

    public AnalyzerManager(string solutionFilePath)
    {
        var solution = SolutionSerializers.GetSerializerByMoniker(solutionFilePath)!
            .OpenAsync(solutionFilePath, CancellationToken.None).Result;
        foreach (var project in solution.SolutionProjects)
        {
            GetProject(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(solutionFilePath))!,
                project.FilePath.Replace('\\', Path.DirectorySeparatorChar)));
        }
    }

    public IReadOnlyDictionary<string, ProjectAnalyzer> Projects => projects;

    public ProjectAnalyzer GetProject(string projectFilePath)
    {
        var fullPath = Path.GetFullPath(projectFilePath);
        if (!projects.TryGetValue(fullPath, out var analyzer))
        {
            projects[fullPath] = analyzer = new ProjectAnalyzer(fullPath);
        }
        return analyzer;
    }
}
