using Microsoft.CodeAnalysis;

namespace AnalyzerFx.Types
{
    /// <summary>
    /// Concrete type by name, without namespace (not, e.g., System.IList but IList)
    /// </summary>
    public class NamedType : TypeProxy
    {
        private string typeName;
        public NamedType(string typeName)
        {
            this.typeName = typeName;
        }
        public bool Matches(ITypeSymbol symbol)
        {
            // Only the simple name is compared, so same-named types from different namespaces all
            // match.
            return symbol.Name == typeName;
        }

        public override string ToString()
        {
            return typeName;
        }
    }
}
