using System;

namespace AnalyzerFx.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Counts how many times a certain substring has been found in a wider context (string)
        /// </summary>
        public static int CountStringOccurrences(this string source, string substring)
        {
            var n = 0;
            var offset = 0;

            // An empty substring would match without advancing the offset, so the loop would never
            // end; it yields 0 instead.
            if (substring != "")
            {
                while ((offset = source.IndexOf(substring, offset, StringComparison.InvariantCulture)) != -1)
                {
                    // Advancing by the match length counts non-overlapping matches: "aaaa" with
                    // "aa" gives 2.
                    offset += substring.Length;
                    n++;
                }
            }
            return n;
        }

        /// <summary>
        /// Checks whether the given substring is contained in the given string
        /// </summary>
        public static bool Contains(this string source, string toCheck, StringComparison comp)
        {
            return source?.IndexOf(toCheck, comp) >= 0;
        }
    }
}
