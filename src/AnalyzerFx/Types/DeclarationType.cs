/*
 * Matches type symbols by simple name only, comparing against a type declaration's identifier, so
 * same-named types in other namespaces match too. A node that is not a type declaration prints as
 * "Not type".
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace AnalyzerFx.Types
{
	public class DeclarationType : TypeProxy
	{
		private TypeDeclarationSyntax declaration;

		public DeclarationType(SyntaxNode syntax)
		{
			this.declaration = syntax as TypeDeclarationSyntax;
		}

		public bool Matches(ITypeSymbol symbol)
		{
			return symbol.Name == declaration?.Identifier.ToString();
		}

		public override string ToString()
		{
			return declaration?.Identifier.ToString() ?? "Not type";
		}
	}
}
