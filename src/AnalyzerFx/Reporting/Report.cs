/*
 * Read-only view of one analysis result: outcome flags, detail text, source location and the task
 * context it was made under.
 */
using Microsoft.CodeAnalysis;

namespace AnalyzerFx.Reporting
{
    public interface Report
    {
        bool Success { get; }
        bool Inconclusive { get; }
        string DetailedResult { get; }
        string FilePath { get; }
        int StartingCodeLine { get; }
        string TaskContext { get; }
        bool IsIndicator { get; }

    }
}
