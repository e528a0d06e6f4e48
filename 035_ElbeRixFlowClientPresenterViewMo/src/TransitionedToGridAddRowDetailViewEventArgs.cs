/*
 * Event data for a transition to the grid add-row detail view, carrying the grid instance ID and
 * the row ID, both stored as given.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class TransitionedToGridAddRowDetailViewEventArgs : EventArgs
    {
        public GridInstanceId GridInstanceId { get; }
        public GridRowId GridRowId { get; }

        public TransitionedToGridAddRowDetailViewEventArgs(GridInstanceId gridInstanceId, GridRowId gridRowId)
        {
            GridInstanceId = gridInstanceId;
            GridRowId = gridRowId;
        }
    }
}
