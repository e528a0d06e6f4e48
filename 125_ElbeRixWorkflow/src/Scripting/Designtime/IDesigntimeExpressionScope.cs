using System.Collections.Generic;

namespace ElbeRix.Workflow.Scripting.Designtime
{
    /// <summary>
    /// A scope used while a script is written; it also offers its names for auto-completion.
    /// </summary>
    public interface IDesigntimeExpressionScope : IExpressionScope
    {
        IEnumerable<AutoCompleteItem> AutocompleteItems { get; }
    }
}
