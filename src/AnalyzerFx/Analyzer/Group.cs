/*
 * Narrows a list of syntax nodes through predicates and records each step for reporting. Filter
 * returns a new group with the matching nodes, a copy of the earlier filter conditions plus the
 * new one, and the same Origin, so a chain of calls builds up a description of the search.
 * FoundSingle, Assess and AssessSimpleReport then pass search, per-node and whole-group results to
 * Origin.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.CodeAnalysis;
using AnalyzerFx.Predicates;
using AnalyzerFx.Reporting;
using AnalyzerFx.Helpers;

namespace AnalyzerFx.Analyzer
{
    public class Group
    {
        /// <summary>
        /// Must be set before Filter, FoundSingle, Assess or AssessSimpleReport, since each
        /// dereferences it; both constructors leave it null.
        /// </summary>
        public Analysis Origin;
        public List<SyntaxNode> Nodes = new();
        public List<string> Filters = new();
        public Group()
        {
        }
        public Group(string filter)
        {
            Filters.Add(filter);
        }

        /// <summary>
        /// The predicate gets Origin's compilation as Context before evaluating. This group is left
        /// unchanged, and the new group gets its own copy of the filter list, so later filtering on
        /// either group does not affect the other.
        /// </summary>
        public Group Filter(Predicate predicate)
        {
            Group newGroup = new Group();
            predicate.Context = Origin.Compilation;
            newGroup.Nodes =
                Nodes
                    .Where(n => predicate.Evaluate(n))
                    .ToList();

            newGroup.Filters.AddRange(this.Filters);
            newGroup.Filters.Add(predicate.Condition);
            newGroup.Origin = this.Origin;

            return newGroup;
        }

        public SyntaxNode? FoundSingle(string? key = null, string? detailedMessageOverride = null)
        {
            // Zero or several matches give one failure report and a null result; for example,
            // three nodes gives MultipleFound and no label.
            if (Nodes.Count() != 1)
            {
                Origin.Report(
                    SearchReport.CreateForFailure(
                    Nodes.Count() == 0 ? SearchReport.FailureReason.NotFound : SearchReport.FailureReason.MultipleFound,
                    Filters,
                    key,
                    detailedMessageOverride)
                );
                return null;
            }
            var found = Nodes.SingleOrDefault();
            // With a key, the single node is labelled in Origin before the success report is made.
            if (key != null)
            {
                Origin.LabelNode(key, found);
            }
            Origin.Report(
                SearchReport.CreateForSuccess(
                Filters,
                key,
                SyntaxHelper.Identify(found),
                SyntaxHelper.Qualify(found, Origin.Compilation),
                found.SyntaxTree.FilePath,
                found.SyntaxTree.GetLineSpan(found.Span).StartLinePosition.Line,
                detailedMessageOverride)
            );
            return found;
        }

        /// <summary>
        /// Makes one report per node, so an empty group reports nothing. The predicate's Cache is
        /// read right after each Evaluate call in the same loop pass. The method returns this so
        /// calls can be chained.
        /// </summary>
        public Group Assess(Predicate predicate, string? detailedMessageOverride = null)
        {
            predicate.Context = Origin.Compilation;
            foreach (var node in Nodes)
            {
                AssessmentReport report = new AssessmentReport(predicate.Evaluate(node), detailedMessageOverride);

                ResultCache cache = predicate.Cache;
                report.Name = cache.Name;
                // Falls back to SyntaxHelper.Qualify when the cache gives no qualified name.
                report.QualifiedName = cache.QualifiedName ?? SyntaxHelper.Qualify(node, Origin.Compilation);

                // The report shares this group's filter list rather than getting a copy.
                report.Filters = this.Filters;
                report.Condition = predicate.Condition;
                report.FilePath = node.SyntaxTree.FilePath;
                report.StartingCodeLine = node.SyntaxTree.GetLineSpan(node.Span).StartLinePosition.Line;

                Origin.Report(report);
            }
            return this;
        }

        /// <summary>
        /// The condition sees the whole node list at once and produces one report tagged with
        /// Origin's current TaskContext. Null arguments throw before anything is reported.
        /// </summary>
        public void AssessSimpleReport(Func<IReadOnlyCollection<SyntaxNode>, bool> simpleCondition, string conditionMessage)
        {
            if (simpleCondition is null)
            {
                throw new ArgumentNullException(nameof(simpleCondition));
            }
            if (conditionMessage is null)
            {
                throw new ArgumentNullException(nameof(conditionMessage));
            }
            SimpleReport simpleReport =
                simpleCondition(Nodes)
                ? SimpleReport.CreateForSuccess(conditionMessage, Origin.TaskContext)
                : SimpleReport.CreateForFailure(conditionMessage, Origin.TaskContext);
            Origin.Report(simpleReport);
        }
    }
}
