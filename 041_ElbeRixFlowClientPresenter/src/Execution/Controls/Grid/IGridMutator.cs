/*
 * Changes a grid: row selection and deletion by GridRowId, sorting as an IMaybe of GridSorting,
 * filter text, adding a row, bulk select, deselect and delete, and row style refresh. Sorting,
 * filtering, adding and style updates return Tasks; the rest are synchronous.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Typography;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    public interface IGridMutator
    {
        void SetSelected(GridRowId rowId, bool selected);
        void DeleteRow(GridRowId rowId);

        Task ChangeSorting(IMaybe<GridSorting> sorting);
        Task ChangeFilter(string filter);
        Task AddRow(GridRowId rowId);
        void DeleteSelectedRows();
        void SelectAllRows();
        void DeselectAllRows();
        Task UpdateRowStyle(GridRowId rowId);
        /// <summary>
        /// Reports the outcome through one of two Actions, onMatch or onNoMatch, instead of a
        /// return value.
        /// </summary>
        void HandleScannedValue(string value, System.Action onMatch, System.Action onNoMatch);
    }
}
