/*
 * Runs a value-list grid cell. OnInitialize posts the title, the item list and the selected index
 * to the view. OnSelectedIndex awaits the mutator's SetSelectedIndex inside the load mask. Each
 * refresh signal posts the querist's current items and index again, so changes made elsewhere
 * reach the view.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.ValueList {
    public class GridValueListCellPresenter : GridCellPresenter<IGridValueListCellView>, IGridValueListCellPresenter {
        private readonly IGridValueListCellQuerist _querist;
        private readonly IGridValueListCellMutator _mutator;

        public GridValueListCellPresenter(IGridValueListCellQuerist querist, IGridValueListCellMutator mutator, ISubscribable refreshValueSubscribable, ILoadMask loadMask) {
            _querist = querist;
            _mutator = mutator;
            OnInitialize = new ActionStartableCommand(Initialize);
            OnSelectedIndex = new UICommand<int>(index => SelectedIndex(index)).InLoadMask(loadMask);
            refreshValueSubscribable.Subscribe(RefreshValue);
        }

        public IStartableCommand OnInitialize { get; }

        public IStartableCommand<int> OnSelectedIndex { get; }

        private void Initialize() {
            View.Post(v => v.Initialize(_querist.Title(), _querist.Items(), _querist.SelectedIndex()));
        }

        private async Task SelectedIndex(int index) {
            await _mutator.SetSelectedIndex(index);
        }

        private void RefreshValue() {
            // Uses Update rather than Initialize, so the title posted at start stays as it is.
            View.Post(v => v.Update(_querist.Items(), _querist.SelectedIndex()));
        }
    }
}
