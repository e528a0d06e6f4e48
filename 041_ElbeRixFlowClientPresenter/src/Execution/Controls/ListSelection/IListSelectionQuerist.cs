/*
 * Read-only queries for a list selection. Categories are addressed by
 * ListSelectionCategoryPosition and rows by ListSelectionPosition; each category has a collapsed
 * state and lists its positions, and each row yields texts, an IMaybe colour and selected and
 * first-in-category flags. List-wide queries cover the prompt, filter, multiselect, empty
 * allowance and ListInlineMode.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection
{
    public interface IListSelectionQuerist
    {
        string Prompt();
        ListSelectionInstanceId InstanceIdentifier();
        IEnumerable<ListSelectionCategoryPosition> Categories();
        int NumberOfCategories();
        bool IsCategoryCollapsed(ListSelectionCategoryPosition category);
        IEnumerable<ListSelectionPosition> PositionsInCategory(ListSelectionCategoryPosition category);
        /// <summary>
        /// NumberOfPositionsInCategory and GetTotalAmountOfItemsInCategory are separate methods, so
        /// they need not return the same number.
        /// </summary>
        int NumberOfPositionsInCategory(ListSelectionCategoryPosition category);
        int GetTotalAmountOfItemsInCategory(ListSelectionCategoryPosition category);
        IMaybe<string> TitleOfCategory(ListSelectionCategoryPosition category);
        string LargeTextOfRow(ListSelectionPosition position);
        string SmallTextOfRow(ListSelectionPosition position);
        IMaybe<ColorCode> ColorOfRow(ListSelectionPosition position);
        bool HasSelection();
        /// <summary>
        /// HasSelection answers yes or no, while SelectedPositions enumerates the selected rows.
        /// </summary>
        IEnumerable<ListSelectionPosition> SelectedPositions();
        bool IsSelected(ListSelectionPosition position);
        bool IsFirstItemOfCategory(ListSelectionPosition position);
        bool AllowMultiSelection();
        string SearchFilter();
        bool HasRowStyles();
        int TotalAmountOfSelectableItems();
        /// <summary>
        /// Returns a ListInlineMode, where Default is an alias of Automatic.
        /// </summary>
        ListInlineMode Mode();
        bool AllowEmpty();
    }
}
