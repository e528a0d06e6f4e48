/*
 * Runs a text grid cell. OnInitialize posts the title and the current string to the view.
 * OnChangeValue hands each edited string straight to the mutator, with no load mask, because the
 * call is synchronous.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Text {
    public class GridTextCellPresenter : GridCellPresenter<IGridTextCellView>, IGridTextCellPresenter {
        private readonly IGridTextCellQuerist _querist;
        private readonly IGridTextCellMutator _mutator;

        public GridTextCellPresenter(IGridTextCellQuerist querist, IGridTextCellMutator mutator) {
            _querist = querist;
            _mutator = mutator;
            OnInitialize = new ActionStartableCommand(Initialize);
            OnChangeValue = new ActionStartableCommand<string>(ChangeValue);
        }

        public IStartableCommand OnInitialize { get; }

        public IStartableCommand<string> OnChangeValue { get; }

        private void Initialize() {
            View.Post(v => v.Initialize(_querist.Title(), _querist.Value()));
        }

        private void ChangeValue(string value) {
            _mutator.SetValue(value);
        }
    }
}
