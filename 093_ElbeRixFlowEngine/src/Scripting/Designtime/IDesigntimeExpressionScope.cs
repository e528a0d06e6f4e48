/*
 * Extends an expression scope with the autocomplete items it can offer at design time.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Scripting.Designtime
{
    public interface IDesigntimeExpressionScope : IExpressionScope
    {
        IEnumerable<AutoCompleteItem> AutocompleteItems { get; }
    }
}
