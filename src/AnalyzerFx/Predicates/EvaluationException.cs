using System;

namespace AnalyzerFx.Predicates
{
    /// <summary>
    /// Thrown when evaluation of the predicate fails with an exception.
    /// </summary>
    public class EvaluationException : Exception
    {
        private const string GenericMessage = "Could not evaluate predicate due to exception";

        /// <summary>
        /// Wraps any exception raised during evaluation; the original stays reachable through
        /// InnerException.
        /// </summary>
        public EvaluationException(Exception innerException): base(GenericMessage, innerException)
        {
        }

        public EvaluationException(string message, Exception innerException): base(message, innerException)
        {
        }
    }
}
