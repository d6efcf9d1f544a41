/*
 * Loads a project through Buildalyzer into a Roslyn Compilation and returns it either inside a
 * CompilationContext with its solution or inside an Analysis with Compilation and Path set. Every
 * method expects exactly one project and blocks on GetCompilationAsync through Result, so callers
 * wait synchronously.
 */
using AnalyzerFx.Helpers;
using Buildalyzer;
using Buildalyzer.Workspaces;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Diagnostics;

namespace AnalyzerFx.Analyzer;

//We need a means to load an actual .csproj file - this class implements the API to do so.
public class AnalysisLoader
{

    public static CompilationContext CompilationContextFromCsprojPath(String path)
    {
        var manager = new AnalyzerManager();
        manager.GetProject(path);

        // Single throws when the manager holds zero projects or more than one.
        var solution = manager.Projects.Single().Value.GetWorkspace().CurrentSolution;

        var compilation = solution.Projects.Single().GetCompilationAsync().Result;
        
        return new CompilationContext(solution, compilation);
    }

    public static Analysis AnalysisFromCsprojPath(String path)
    {
        var manager = new AnalyzerManager();
        manager.GetProject(path);

        var compilation = manager.Projects.Single()
            .Value
            .GetWorkspace()
            .CurrentSolution
            .Projects
            .Single().GetCompilationAsync().Result;

        // TaskContext stays unset here, so simple reports built from this Analysis carry its
        // default until a caller assigns it.
        return new Analysis() { Compilation = compilation, Path = path };
    }

    public static Analysis SingleProjectFromSolutionPath(String path)
    {
        var manager = new AnalyzerManager(path);

        var project = manager.Projects.Single();
         // Each build result is written to the console before the workspace is read.
         foreach (var result in project.Value.Build())
             System.Console.WriteLine(result);
        
        var compilation = project.Value
            .GetWorkspace()
            .CurrentSolution
            .Projects
            .Single().GetCompilationAsync().Result;
        
        var diagnostics = compilation.GetDiagnostics();
        foreach (var diagnostic in diagnostics)
        {
            // Errors print in dark magenta and other severities in white.
            Console.ForegroundColor = diagnostic.Severity == DiagnosticSeverity.Error ? ConsoleColor.DarkMagenta : ConsoleColor.White;
            Console.WriteLine(diagnostic.ToString());
        }

        // Resetting keeps the last diagnostic's color from leaking into later console output.
        Console.ResetColor();
        return new Analysis() { Compilation = compilation, Path = path };
    }
}
