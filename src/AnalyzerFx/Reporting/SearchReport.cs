/*
 * Report of a search for a code element by filters. A success records what was found and where; a
 * failure records whether nothing or more than one element matched. Instances are built through
 * the two factories, which set the private fields in object initialisers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AnalyzerFx.Reporting
{
    public class SearchReport : ReportBase
    {
        public enum FailureReason
        {
            NotFound,
            MultipleFound,
        }

        public string Label;
        public string Name, QualifiedName;

        /// <summary>
        /// When the public constructor is used directly, this stays at its default value, NotFound.
        /// </summary>
        private SearchReport.FailureReason failureReason;

        public List<string> Filters;
        private string detailedMessageOverride;

        public SearchReport(bool? success)
            : base(success)
        {
        }

        /// <summary>
        /// Failure reports carry no name, so their text comes from the failure reason or from the
        /// override.
        /// </summary>
        public static SearchReport CreateForFailure(SearchReport.FailureReason failureReason,
                    List<string> filters,
                    string label,
                    string detailedMessageOverride = null)
        {
            return new SearchReport(false)
            {
                failureReason = failureReason,
                Filters = filters,
                Label = label,
                detailedMessageOverride = detailedMessageOverride
            };
        }

        public static SearchReport CreateForSuccess(List<string> filters,
            string label,
            string name,
            string qualifiedName,
            string filePath,
            int startingCodeLine,
            string detailedMessageOverride = null)
        {
            return new SearchReport(true)
            {
                Filters = filters,
                Label = label,
                Name = name,
                QualifiedName = qualifiedName,
                FilePath = filePath,
                StartingCodeLine = startingCodeLine,
                detailedMessageOverride = detailedMessageOverride
            };
        }

        public override string DetailedResult
        {
            get
            {
                if (detailedMessageOverride != null)
                {
                    return detailedMessageOverride;
                }
                // Filters must be non-null here, for failures as well as successes.
                var filters = string.Join(", ", Filters.ToArray());
                var name = QualifiedName ?? Name;
                if (Success)
                {
                    // A success without a name, such as filters A and B with no label, reads
                    // Fulfilling [A, B] found and labelled [Nothing].
                    if (Name == null)
                    {
                        return string.Format("Fulfilling [{0}] found and labelled [{1}]", filters, Label ?? "Nothing");
                    }
                    // The qualified name is preferred when present, and a label adds a Registered
                    // as suffix.
                    var result = $"The [{name}] satisfies the following conditions: [{filters}].";
                    if (Label == null)
                    {
                        return result;
                    }
                    else
                    {
                        return result + " Registered as [" + Label + "].";
                    }
                }
                // Inconclusive reports also reach these branches, because Success is false for
                // them.
                if (failureReason == SearchReport.FailureReason.NotFound)
                {
                    return "None of the following conditions are satisfied: [" + filters + "].";
                }
                if (failureReason == SearchReport.FailureReason.MultipleFound)
                {
                    return "More than one element satisfies the following conditions: [" + filters + "].";
                }
                // Reached only for an enum value outside both named members.
                throw new Exception("Unexpected condition for failureReason");
            }
        }
    }
}
