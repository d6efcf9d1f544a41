/*
 * Loads a compilation for exactly one project through Buildalyzer and prints its diagnostics to
 * the console. Both methods get a Roslyn workspace from the manager's project, compile it
 * synchronously by blocking on the task, and write each diagnostic, with errors in dark magenta.
 * Enumerable.Single makes each method throw unless there is exactly one project at both the
 * manager and the workspace level.
 */
using Buildalyzer;
using Buildalyzer.Workspaces;
using Microsoft.CodeAnalysis;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ConsoleApp1
{
    public class AnalysisLoader_2
    {
        public static Compilation CompileAndGetCompilationFromCsprojPath(string path)
        {
            var analyzerManager = new AnalyzerManager();
            analyzerManager.GetProject(path);


            // GetProject registers the csproj with the manager, so Projects holds that entry here.
            // The workspace's solution must also contain a single project.
            var projects = Enumerable.Single(analyzerManager.Projects).Value.GetWorkspace().CurrentSolution.Projects;
            // Result blocks the calling thread until compilation finishes and wraps any failure in
            // an AggregateException.
            var compilation = Enumerable.Single(projects).GetCompilationAsync().Result;
            ImmutableArray<Diagnostic> compilationDiagnostics = compilation.GetDiagnostics();
            foreach (Diagnostic diagnostic in compilationDiagnostics)
            {
                Console.ForegroundColor = diagnostic.Severity == DiagnosticSeverity.Error ? ConsoleColor.DarkMagenta : ConsoleColor.White;
                Console.WriteLine(diagnostic);
            }

            // Without the reset, the last diagnostic's color would carry over to later console
            // output.
            Console.ResetColor();
            return compilation;
        }

        public static Compilation SingleProjectFromSolutionPath(string path)
        {

            var analyzerManager = new AnalyzerManager(path);

            // The solution's sole project is built first, and its build results are printed before
            // the workspace is made from it.
            var analyzerResults = Enumerable.Single(analyzerManager.Projects).Value!.Build();

            foreach (var analyzerResult in analyzerResults)
            {
                Console.WriteLine(analyzerResult);
            }

            var singularProject = Enumerable.Single(analyzerManager.Projects);
            var projects = singularProject.Value.GetWorkspace().CurrentSolution.Projects;
            var compilation = Enumerable.Single(projects).GetCompilationAsync().Result;

            // Let's see if this project compiles...
            ImmutableArray<Diagnostic> compilationDiagnostics = compilation.GetDiagnostics();

            // Let's loop through the diagnostics
            foreach (Diagnostic diagnostic in compilationDiagnostics)
            {
                Console.ForegroundColor = diagnostic.Severity == DiagnosticSeverity.Error ? ConsoleColor.DarkMagenta : ConsoleColor.White;
                Console.WriteLine(diagnostic);
            }

            Console.ResetColor();

            return compilation;
        }
    }
}
