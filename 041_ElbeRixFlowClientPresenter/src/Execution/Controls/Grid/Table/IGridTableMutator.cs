/*
 * Changes to a grid's data; sorting, filtering and adding a row return tasks the caller can await,
 * while the selection and deletion calls are synchronous.
 */
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table
{
    /// <summary>
    /// The management interface for grid data models.
    /// </summary>
    public interface IGridTableMutator
    {
        void SetSelected(GridRowId rowId, bool selected);
        Task ChangeSorting(IMaybe<GridSorting> sorting);
        Task ChangeFilter(string filter);
        /// <summary>
        /// The caller supplies the new row's id; IGridTableQuerist.NewRowId returns a GridRowId of
        /// the same type.
        /// </summary>
        Task AddRow(GridRowId rowId);
        /// <summary>
        /// Acts on the current selection, so it takes no row ids.
        /// </summary>
        void DeleteSelectedRows();
        void SelectAllRows();
        void DeselectAllRows();
    }
}
