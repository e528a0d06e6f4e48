/*
 * An expression scope that also supplies autocomplete items for design-time editing.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
	public interface IDesigntimeExpressionScope : IExpressionScope
	{
		IEnumerable<AutoCompleteItem> AutocompleteItems { get; }
	}
}
