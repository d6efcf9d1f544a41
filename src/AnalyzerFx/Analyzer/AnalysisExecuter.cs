using AnalyzerFx.Reporting;
using Microsoft.CodeAnalysis;

namespace AnalyzerFx.Analyzer;

/// <summary>
/// Abstracted base class for any analyzers you want to write (e.g. DepthAnalyzer)
/// </summary>
public abstract class AnalysisExecuter
{
    protected Analysis analysis;

    protected abstract void Configuration();

    public AnalysisExecuter(Analysis analysis)
    {
        this.analysis = analysis;
    }

    public IEnumerable<Report> AllResults()
    {
        return analysis.AnalysisReport;
    }

    /// <summary>
    /// Execute only calls Configuration, while AllResults returns the shared Analysis report as it
    /// stands, so results should be read after Execute.
    /// </summary>
    public void Execute()
    {
        Configuration();
    }
}
