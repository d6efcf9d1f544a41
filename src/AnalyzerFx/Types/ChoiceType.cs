/*
 * Matches a symbol when any of the wrapped types matches it. It prints as their names joined by "
 * or ", for example "System.Double or System.Int32".
 */
using Microsoft.CodeAnalysis;
using System.Collections.Generic;
using System.Linq;

namespace AnalyzerFx.Types
{
	public class ChoiceType : TypeProxy
	{
		private IEnumerable<TypeProxy> types;

		public ChoiceType(IEnumerable<TypeProxy> types)
		{
			this.types = types;
		}

		public bool Matches(ITypeSymbol symbol)
		{
			return types.Any(type => type.Matches(symbol));
		}

		public override string ToString()
		{
			return string.Join(" or ", types.Select(type => type.ToString()));
		}
	}

}
