/*
 * Sets an analysis's TaskContext for the span of a using block; Dispose resets it to null, not to
 * any earlier value.
 */
using System;
namespace AnalyzerFx.Analyzer
{
    public class TaskContextScope : IDisposable
    {
        private Analysis analysis;
        public TaskContextScope(Analysis analysis, string taskContext)
        {
            this.analysis = analysis;
            analysis.TaskContext = taskContext;
        }

        public void Dispose()
        {
            analysis.TaskContext = null;
        }
    }
}
