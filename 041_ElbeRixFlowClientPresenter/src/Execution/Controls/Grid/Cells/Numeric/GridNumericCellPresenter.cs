/*
 * Runs a numeric grid cell. OnInitialize posts the title and the nullable decimal value to the
 * view. OnChangeValue passes each new value, including null, straight to the mutator.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Numeric {
    public class GridNumericCellPresenter : GridCellPresenter<IGridNumericCellView>, IGridNumericCellPresenter {
        private readonly IGridNumericCellQuerist _querist;
        private readonly IGridNumericCellMutator _mutator;

        public GridNumericCellPresenter(IGridNumericCellQuerist querist, IGridNumericCellMutator mutator) {
            _querist = querist;
            _mutator = mutator;
            OnInitialize = new ActionStartableCommand(Initialize);
            // This is a plain ActionStartableCommand with no load mask, since the mutator call
            // here is synchronous.
            OnChangeValue = new ActionStartableCommand<decimal?>(ChangeValue);
        }

        public IStartableCommand OnInitialize { get; }

        public IStartableCommand<decimal?> OnChangeValue { get; }

        private void Initialize() {
            View.Post(v => v.Initialize(_querist.Title(), _querist.Value()));
        }

        private void ChangeValue(decimal? value) {
            _mutator.SetValue(value);
        }
    }
}
