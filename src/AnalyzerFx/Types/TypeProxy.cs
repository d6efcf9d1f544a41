/*
 * Contract for deciding whether a Roslyn type symbol matches.
 */
using Microsoft.CodeAnalysis;
namespace AnalyzerFx.Types
{
    public interface TypeProxy
    {
        bool Matches(ITypeSymbol symbol);
    }
}
