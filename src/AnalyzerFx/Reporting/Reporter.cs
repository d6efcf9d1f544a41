/*
 * Turns a set of reports into one MSTest outcome. The reports are first rendered as numbered text,
 * then the worst kind of report found decides whether the test fails, is marked inconclusive or
 * passes silently.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace AnalyzerFx.Reporting
{
    public static class Reporter
    {
        public static void DoReport(IEnumerable<Report> reports, bool includeSuccessfulSteps, bool reportIfNoIssuesFound)
        {
            var resultsAsString = allResultsAsString(reports, includeSuccessfulSteps);
            reportTestResult(
                reports.Any(r => r.Inconclusive),
                reports.Any(r => !r.Success && !r.IsIndicator),
                reports.Any(r => r.IsIndicator),
                reportIfNoIssuesFound,
                resultsAsString);
        }

        private static void reportTestResult(bool hasInconclusive, bool hasErrors, bool hasIndicator, bool reportIfNoIssuesFound, string reportAsString)
        {
            // Order matters here. An inconclusive report also has Success false and is not an
            // indicator, so it counts as an error too; checking it first gives it its own message.
            if (hasInconclusive)
            {
                Assert.Fail("The task failed to verify at least one of the validation conditions, and the result is inconclusive. Conditions:\r\n" + reportAsString);
                return;
            }
            if (hasErrors)
            {
                Assert.Fail("The task did not meet at least one validation condition. Conditions:\r\n" + reportAsString);
                return;
            }
            // Asking to report when nothing failed marks the test inconclusive, so the text is
            // still shown. Otherwise only indicators do this, and with neither the test passes.
            if (reportIfNoIssuesFound)
            {
                Assert.Inconclusive("The task met all of the following validation conditions. Conditions:\r\n" + reportAsString);
                return;
            }
            if (hasIndicator)
            {
                Assert.Inconclusive(reportAsString);
            }
        }

        private static string allResultsAsString(IEnumerable<Report> reports, bool includeSuccessfulSteps)
        {
            var builder = new StringBuilder();
            // When successful steps are left out, failures, inconclusive reports and indicators
            // are still shown.
            var displayedReports = !includeSuccessfulSteps ? reports.Where(r => !r.Success || r.IsIndicator) : reports;
            var nr = 1;
            foreach (var result in displayedReports)
            {
                // Indicator lines are written as they are, with no number or status prefix.
                if (!result.IsIndicator)
                {
                    builder.Append($"\t{nr}. ");
                    builder.Append(result.Inconclusive ? "Inconclusive condition: " : result.Success ? "Satisfied condition: " : "Unsatisfied condition: ");
                }
                builder.AppendLine(replaceAngleBracketsAssumingGenericParameters(result.DetailedResult));
                nr++;
            }
            return builder.ToString();
        }

        private static string replaceAngleBracketsAssumingGenericParameters(string input)
        {
            // Turns generic brackets into words, so List<int> becomes List of int.
            var regex = new Regex("<(?<genParam>[^>]+)>");
            return regex.Replace(input, " of ${genParam}");
        }
    }
}
