/*
 * Holds the simple and qualified name of an evaluated subject, and merges two such records.
 */
using System;

namespace AnalyzerFx.Predicates
{
    public class ResultCache
    {
        public string Name;
        public string QualifiedName;

        public static ResultCache Merge(ResultCache left, ResultCache right)
        {
            var merged = new ResultCache();
            // Merging fails only when both sides set a field to different values. Otherwise a null
            // side takes the other side's value, so Name A merged with null gives A.
            if (left.Name != null && right.Name != null && left.Name != right.Name)
            {
                throw new Exception("Inconsistent cache");
            }
            if (left.QualifiedName != null && right.QualifiedName != null && left.QualifiedName != right.QualifiedName)
            {
                throw new Exception("Inconsistent cache");
            }
            merged.Name = left.Name ?? right.Name;
            merged.QualifiedName = left.QualifiedName ?? right.QualifiedName;
            return merged;
        }
    }
}
