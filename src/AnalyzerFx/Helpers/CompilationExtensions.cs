/*
 * Reports a compilation's error diagnostics as text, dropping warnings and info. The string form
 * puts one error per line, or is empty when there are none.
 */
using Microsoft.CodeAnalysis;
using System.Linq;

namespace AnalyzerFx.Helpers
{
    public static class CompilationExtensions
    {
        public static string[] GetCompilationErrors(this Compilation compilation)
        {
            // Each entry is the diagnostic's ToString, which carries location, id and message.
            return compilation.GetDiagnostics()
                .Where(c =>
                    c.Severity == DiagnosticSeverity.Error)
                .Select(c => c.ToString())
                .ToArray();
        }

        public static string GetCompilationErrorsAsString(this Compilation compilation)
        {
            var errors = compilation.GetCompilationErrors();
            if (errors.Length == 0)
                return string.Empty;

            return string.Join(System.Environment.NewLine, errors);
        }
    }
}
