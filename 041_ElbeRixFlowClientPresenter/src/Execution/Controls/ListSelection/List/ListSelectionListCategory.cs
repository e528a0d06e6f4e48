/*
 * Wraps one category position for the grouped list view. Title and collapsed state are fetched
 * from the querist on each read, so the object shows the current state rather than one captured at
 * construction. A category without a title yields an empty string.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List
{
    public class ListSelectionListCategory
    {
        private readonly IListSelectionQuerist _querist;

        internal ListSelectionListCategory(ListSelectionCategoryPosition category, IListSelectionQuerist querist)
        {
            _querist = querist;
            Category = category;
        }

        public ListSelectionCategoryPosition Category { get; }

        public string Title => _querist.TitleOfCategory(Category).Otherwise(() => string.Empty);

        public bool IsCollapsed => _querist.IsCategoryCollapsed(Category);
    }
}
