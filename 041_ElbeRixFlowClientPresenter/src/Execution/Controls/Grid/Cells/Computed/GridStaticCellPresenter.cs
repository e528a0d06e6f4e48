/*
 * Runs a read-only grid cell. OnInitialize posts the title and text to the view. Each signal from
 * the refresh subscribable posts the querist's current text again through UpdateText. There is no
 * mutator, so the view cannot write a value back.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Cells.Computed {
    public class GridStaticCellPresenter : GridCellPresenter<IGridStaticCellView>, IGridStaticCellPresenter {
        private readonly IGridStaticCellQuerist _querist;

        public GridStaticCellPresenter(IGridStaticCellQuerist querist, ISubscribable refreshValueSubscribable) {
            _querist = querist;
            refreshValueSubscribable.Subscribe(RefreshValue);
            OnInitialize = new ActionStartableCommand(Initialize);
        }

        public IStartableCommand OnInitialize { get; }

        private void Initialize() {
            View.Post(v => v.Initialize(_querist.Title(), _querist.Text()));
        }

        private void RefreshValue() {
            View.Post(v => v.UpdateText(_querist.Text()));
        }
    }
}
