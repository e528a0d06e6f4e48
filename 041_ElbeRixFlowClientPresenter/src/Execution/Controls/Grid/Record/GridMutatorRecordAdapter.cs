/*
 * Wraps a grid mutator so that each selection change is followed by a callback with the affected
 * row id; the callback runs only after the mutator call returns.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Record;

public class GridMutatorRecordAdapter : IGridRecordMutator {
    readonly IGridMutator _mutator;
    readonly Action<GridRowId> _selectnessChangedAction;

    public GridMutatorRecordAdapter(IGridMutator mutator, Action<GridRowId> selectnessChangedAction) {
        _mutator = mutator;
        _selectnessChangedAction = selectnessChangedAction;
    }

    public void SetSelected(GridRowId rowId, bool selected) {
        _mutator.SetSelected(rowId, selected);
        _selectnessChangedAction(rowId);
    }
}
