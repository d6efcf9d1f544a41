/*
 * Shared state of all reports: a three-way outcome, a source location, a task context and an
 * indicator flag.
 */
namespace AnalyzerFx.Reporting
{
    public abstract class ReportBase : Report
    {
        /// <summary>
        /// Null means inconclusive. Success reads null as false, and setting Success clears the
        /// inconclusive state.
        /// </summary>
        private bool? success;
        private string filePath;
        private int startingCodeLine;

        protected ReportBase(bool? success)
        {
            this.success = success;
        }

        public bool Success
        {
            get => success ?? default;
            set => success = value;
        }

        public bool Inconclusive => !success.HasValue;

        public string FilePath
        {
            get => filePath;
            set => filePath = value;
        }

        public int StartingCodeLine
        {
            get => startingCodeLine;
            set => startingCodeLine = value;
        }

        public abstract string DetailedResult { get; }

        public string TaskContext { get; set; }

        public bool IsIndicator { get; set; }
    }
}
