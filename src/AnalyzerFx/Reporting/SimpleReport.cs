/*
 * A report that is just a message, optionally prefixed by a task context. Its factories fix the
 * outcome as success, failure, inconclusive, indicator or a given nullable value.
 */
namespace AnalyzerFx.Reporting
{
    public class SimpleReport : ReportBase
    {
        private readonly string message;

        public override string DetailedResult
        {
            get
            {
                // With context Task1 and message Done, the text is Task1: Done.
                if (this.TaskContext != null)
                {
                    return TaskContext + ": " + message;
                }
                return message;
            }
        }

        private SimpleReport(bool? success, 
                            string message, 
                            string taskContext,
                            bool isIndicator = false) : base(success)
        {
            this.message = message;
            TaskContext = taskContext;
            IsIndicator = isIndicator;
        }

        internal static SimpleReport CreateForSuccess(string message, string taskContext)
        {
            return new SimpleReport(true, message, taskContext);
        }

        internal static SimpleReport CreateForFailure(string message, string taskContext)
        {
            return new SimpleReport(false, message, taskContext);
        }

        internal static SimpleReport CreateForInconclusive(string message, string taskContext)
        {
            return new SimpleReport(null, message, taskContext);
        }

        /// <summary>
        /// Indicators are created as successful. Reporter shows them even when successful steps are
        /// hidden, and lists them without a number or status.
        /// </summary>
        internal static SimpleReport CreateForIndicator(string message, string taskContext)
        {
            return new SimpleReport(true, message, taskContext, true);
        }

        /// <summary>
        /// Passing null gives an inconclusive report, the same as CreateForInconclusive.
        /// </summary>
        internal static SimpleReport Create(
            bool? success,
            string message, 
            string taskContext)
        {
            return new SimpleReport(success, message, taskContext);
        }
    }
}
