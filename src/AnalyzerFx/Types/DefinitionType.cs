/*
 * Matches a type symbol whose display string equals the given text exactly, for example
 * "Controls.Textbox", so spelling and case must agree.
 */
using Microsoft.CodeAnalysis;

namespace AnalyzerFx.Types
{
	public class DefinitionType : TypeProxy
	{

		private string definition;

		public DefinitionType(string definition)
		{
			this.definition = definition;
		}
		public bool Matches(ITypeSymbol symbol)
		{
			return symbol.ToString() == definition;
		}

		public override string ToString()
		{
			return definition;
		}
	}
}
