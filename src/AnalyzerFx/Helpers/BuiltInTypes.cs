/*
 * Holds process-wide symbols for void, bool and string looked up in one compilation;
 * InitWithCompilation must run before any property is read, and a later call replaces all three.
 */
using Microsoft.CodeAnalysis;

namespace AnalyzerFx.Helpers
{
    public static class BuiltInTypes
    {
        public static void InitWithCompilation(Compilation compilation)
        {
            Void = compilation.GetSpecialType(SpecialType.System_Void);
            Boolean = compilation.GetSpecialType(SpecialType.System_Boolean);
            String = compilation.GetSpecialType(SpecialType.System_String);
        }

        public static ITypeSymbol Void { get; private set; }
        public static ITypeSymbol Boolean { get; private set; }
        public static ITypeSymbol String { get; private set; }
    }
}
