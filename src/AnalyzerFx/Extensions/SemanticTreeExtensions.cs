using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace AnalyzerFx.Extensions
{
    public static class SemanticTreeExtensions
    {
        /// <summary>
        /// Essentially a fallback extension for constants (if constant not specified, default value used instead).
        /// </summary>
        public static T GetValueOrDefault<T>(this TypedConstant? typedConstant)
        {
            // Only a null nullable gives default(T); a present constant's value is cast straight
            // to T.
            return !typedConstant.HasValue ? default(T) : (T)typedConstant.Value.Value;
        }
    }
}
