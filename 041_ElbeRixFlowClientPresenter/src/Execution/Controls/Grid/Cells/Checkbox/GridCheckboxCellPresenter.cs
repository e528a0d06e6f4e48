/*
 * Runs a checkbox cell in a grid. OnInitialize posts the querist's title and checked state to the
 * view. OnChangeCheckedness awaits the mutator's SetChecked with the new state.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Checkbox {
    public class GridCheckboxCellPresenter : GridCellPresenter<IGridCheckboxCellView>, IGridCheckboxCellPresenter {
        private readonly IGridCheckboxCellQuerist _querist;
        private readonly IGridCheckboxCellMutator _mutator;

        public GridCheckboxCellPresenter(IGridCheckboxCellQuerist querist, IGridCheckboxCellMutator mutator, ILoadMask loadMask) {
            _querist = querist;
            _mutator = mutator;
            OnInitialize = new ActionStartableCommand(Initialize);
            // Unlike the numeric and text cells, this command is built with InLoadMask(loadMask),
            // because its write is awaited asynchronously.
            OnChangeCheckedness = new UICommand<bool>(ChangeCheckedness).InLoadMask(loadMask);
        }

        public IStartableCommand OnInitialize { get; }

        public IStartableCommand<bool> OnChangeCheckedness { get; }

        private async Task ChangeCheckedness(bool isChecked) {
            await _mutator.SetChecked(isChecked);
        }

        private void Initialize() {
            View.Post(v => v.Initialize(_querist.Title(), _querist.IsChecked()));
        }
    }
}
