/*
 * Exception type with only the empty and message base constructors.
 */
using System;

namespace AnalyzerFx.Analyzer
{
    public class RuleException : Exception
    {
        public RuleException() : base() { }
        public RuleException(string message) : base(message) { }
    }
}
