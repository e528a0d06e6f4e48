/*
 * Notifications addressed to a grid by its GridInstanceId: select or deselect all rows, update the
 * busy state, delete enabledness, the multi-select SelectednessStatus or one row's selectedness,
 * refresh, or reload with a completion Action. Every method takes the instance id first.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid
{
    public interface IGridCallback
    {
        void DeselectGridAll(GridInstanceId gridInstanceId);
        void SelectGridAll(GridInstanceId gridInstanceId);
        void UpdateGridBusyness(GridInstanceId gridInstanceId, bool busy);
        void UpdateGridDeleteEnabledness(GridInstanceId gridInstanceId, bool enabled);
        void UpdateGridMultiselectStatus(GridInstanceId gridInstanceId, SelectednessStatus selectedStatus);
        void RefreshGrid(GridInstanceId gridInstanceId);
        void ReloadGrid(GridInstanceId gridInstanceId, Action completion);
        void UpdateGridSelectedness(GridInstanceId gridInstanceId, GridRowId rowId);
    }
}
