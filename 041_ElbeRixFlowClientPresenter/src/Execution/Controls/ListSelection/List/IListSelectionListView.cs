/*
 * View contract for the full selection list, built from one flat sequence where each element is
 * Either a category or a row. The two UpdateList overloads differ only in their second argument,
 * and UpdateItemSelectedness changes a single row.
 */
using System.Collections.Generic;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List
{
    public interface IListSelectionListView
    {
        void Initialize(string title, IEnumerable<Either<ListSelectionListCategory, ListSelectionListRow>> list, IListSelectionStrings strings, bool allowMulti, string searchFilter, bool makeItemStyleSpace, bool canUseCameraScanner, int totalAmount, bool takeFocus);
        /// <summary>
        /// Replaces the list together with the filter text.
        /// </summary>
        void UpdateList(IEnumerable<Either<ListSelectionListCategory, ListSelectionListRow>> list, string searchFilter);
        /// <summary>
        /// Replaces the list within an UpdateRange instead of taking a filter.
        /// </summary>
        void UpdateList(IEnumerable<Either<ListSelectionListCategory, ListSelectionListRow>> list, Shared.UpdateRange rangeToReplace);
        void UpdateItemSelectedness(ListSelectionPosition position, bool selected);
        void Close();
    }
}
