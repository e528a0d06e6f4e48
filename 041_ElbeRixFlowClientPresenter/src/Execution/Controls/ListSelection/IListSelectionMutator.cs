/*
 * Changes to a list selection: filter text, selecting and deselecting positions, collapsing
 * categories, and handling scanned values.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection
{
    public interface IListSelectionMutator
    {
        void UpdateFilter(string value);
        void Select(ListSelectionPosition position);
        void Deselect(ListSelectionPosition position);
        /// <summary>
        /// Reports its outcome through callbacks rather than a return value: onMatch, onNoMatch, or
        /// onFilterList with a string.
        /// </summary>
        void HandleScannedValue(string value, Action onMatch, Action onNoMatch, Action<string> onFilterList);
        void SetCategoryCollapsed(ListSelectionCategoryPosition category, bool collapsed);
    }
}
