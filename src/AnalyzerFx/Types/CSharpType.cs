/*
 * Matches a Roslyn type symbol against a .NET Type by turning its SpecialType name, such as
 * System_Int32, into "System.Int32". Types without a SpecialType never match.
 */
using Microsoft.CodeAnalysis;
using System;

namespace AnalyzerFx.Types
{
	public class CSharpType : TypeProxy
	{
		private Type type;

		public CSharpType(Type type)
		{
			this.type = type;
		}

		public bool Matches(ITypeSymbol symbol)
		{
			if (symbol.SpecialType == SpecialType.None)
				return false;
			return symbol.SpecialType.ToString().Replace('_', '.') == type.ToString();
		}
		public override string ToString()
		{
			return type.ToString();
		}
	}
}
