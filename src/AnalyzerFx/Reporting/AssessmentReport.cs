/*
 * Report of one assessment, built from the subject name, filters and condition unless an override
 * message is given.
 */
using System.Collections.Generic;
using System.Linq;

namespace AnalyzerFx.Reporting
{
    public class AssessmentReport : ReportBase
    {
        public string Name, QualifiedName;
        public List<string> Filters;
        public string Condition;
        private string detailedMessageOverride;

        public AssessmentReport(bool? success, string detailedMessageOverride = null) : base(success)
        {
            this.detailedMessageOverride = detailedMessageOverride;
        }

        public override string DetailedResult
        {
            get
            {
                if (detailedMessageOverride != null)
                {
                    return detailedMessageOverride;
                }
                var filterText = string.Join(", ", Filters.ToArray());
                // Filters must be non-null here, and an inconclusive report reads as does not
                // satisfy. Example: Name Foo, filters A and B, condition Abstract and success give
                // [Foo] as [A, B] satisfy these conditions: [Abstract].
                return $"[{QualifiedName ?? Name}] as [{filterText}] {(Success ? "satisfy" : "does not satisfy")} these conditions: [{Condition}]";
            }
        }
    }
}
