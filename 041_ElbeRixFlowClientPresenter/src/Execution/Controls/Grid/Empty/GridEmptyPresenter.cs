/*
 * Shows a placeholder for a grid with no rows, with an add action when the querist allows adding.
 * Adding creates a row id, adds the row, builds a detail presenter in new-row mode and hands both
 * ids and the presenter to the open action.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Empty
{
    public class GridEmptyPresenter
        : ControlPresenter<IGridEmptyView>
        , IGridEmptyPresenter
    {
        private readonly IGridEmptyQuerist _querist;
        private readonly IGridEmptyMutator _mutator;
        private readonly IGridStrings _strings;
        private readonly Action<GridInstanceId, GridRowId, IGridDetailPresenter> _openRowAction;
        private readonly Func<GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> _createDetailPresenter;

        public GridEmptyPresenter(IGridEmptyQuerist querist, IGridEmptyMutator mutator, IGridStrings strings, IObservableLoadMask gridLoadMask, Action<GridInstanceId, GridRowId, IGridDetailPresenter> openRowAction, Func<GridRowId, GridDetailEditorKind, Task<IGridDetailPresenter>> createDetailPresenter)
        {
            _querist = querist;
            _mutator = mutator;
            _strings = strings;
            _openRowAction = openRowAction;
            _createDetailPresenter = createDetailPresenter;
            // Running inside the grid load mask marks the grid busy for the whole add sequence.
            OnAdd = new UICommand(AddRow).InLoadMask(gridLoadMask);
        }
        public IStartableCommand OnAdd { get; }

        public override void Initialize(IGridEmptyView view) => view.Initialize(_strings.NoData, _strings.AddText, _querist.AllowAdd());

        /// <summary>
        /// The row is added before the detail presenter is created, so the presenter is built for a
        /// row that already exists.
        /// </summary>
        private async Task AddRow()
        {
            var newId = _querist.NewRowId();
            await _mutator.AddRow(newId);
            _openRowAction(_querist.InstanceId(), newId, await _createDetailPresenter(newId, GridDetailEditorKind.NewRow));
        }
    }
}
