/*
 * Adapts one category of a list selection to the inline category querist and mutator interfaces.
 * Queries go to the shared list querist with the fixed category position, so each call reads the
 * current state. Toggles run the two actions handed in by the creator, and those actions decide
 * what collapsing actually does.
 */
using System;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.Inline
{
    public class ListSelectionInlineCategoryBridge : IListSelectionInlineCategoryQuerist, IListSelectionInlineCategoryMutator
    {
        private readonly ListSelectionCategoryPosition _category;
        private readonly IListSelectionQuerist _querist;
        private readonly Action _toggleCollapsedness;
        private readonly Action _longToggleCollapsedness;

        public ListSelectionInlineCategoryBridge(ListSelectionCategoryPosition category, IListSelectionQuerist querist, Action toggleCollapsedness, Action longToggleCollapsedness)
        {
            _category = category;
            _querist = querist;
            _toggleCollapsedness = toggleCollapsedness;
            _longToggleCollapsedness = longToggleCollapsedness;
        }

        public void Toggle() => _toggleCollapsedness();

        public void LongToggle() => _longToggleCollapsedness();

        public IMaybe<string> Title() => _querist.TitleOfCategory(_category);

        public bool IsCollapsed() => _querist.IsCategoryCollapsed(_category);
    }
}
