/*
 * Runs the page that shows one grid row in detail. Commands from the view act through the mutator,
 * then post a fresh snapshot built from the querist: selectors, title, navigation and delete flags
 * and load state. For a new row the title is the add text and no position is shown. The page
 * closes on accept, when moving past the last row, and after a delete that leaves no row to show
 * or that removes a new row.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Detail
{
    public class GridDetailPresenter
        : PagePresenter<IGridDetailView>
        , IGridDetailPresenter
    {
        private readonly IGridDetailQuerist _querist;
        private readonly IGridDetailMutator _mutator;
        private readonly GridDetailEditorKind _kind;
        private readonly IGridStrings _strings;
        private readonly IObservableLoadMask _loadMask;

        public GridDetailPresenter(IGridDetailQuerist querist, IGridDetailMutator mutator, GridDetailEditorKind kind, IObservableLoadMask loadMask, IGridStrings strings)
        {
            _querist = querist;
            _mutator = mutator;
            _kind = kind;
            _strings = strings;
            _loadMask = loadMask;
            // Forwards every change of the load mask to the view so it can show or hide its busy
            // state.
            _loadMask.Subscribe(busy => View.Post(v => v.UpdateBusyness(busy)));
            OnInitialize = new ActionStartableCommand(Initialize);
            OnMoveNext = new ActionStartableCommand(MoveNext);
            OnMovePrevious = new ActionStartableCommand(MovePrevious);
            OnDelete = new ActionStartableCommand<IDialogViewer>(Delete);
            OnAccept = new ActionStartableCommand(Accept);
        }

        public IStartableCommand OnInitialize { get; }
        public IStartableCommand OnMoveNext { get; }
        public IStartableCommand OnMovePrevious { get; }
        public IStartableCommand<IDialogViewer> OnDelete { get; }
        public IStartableCommand OnAccept { get; }
        /// <summary>
        /// Sends the full initial state, including the button theme colour, which later updates
        /// leave unchanged.
        /// </summary>
        private void Initialize() => View.Post(v => v.Initialize(_querist.CellSelectors(), _kind == GridDetailEditorKind.NewRow, GetTitle(), _querist.HasPrevious(), _querist.HasNext(), _querist.IsDeletable(), _loadMask.IsShowing, _querist.ThemeColorCodeForButton()));

        /// <summary>
        /// For an existing row the title is its position, for example the third of eight rows gives
        /// "3 / 8".
        /// </summary>
        private string GetTitle() => _kind == GridDetailEditorKind.NewRow ? _strings.AddText : $"{_querist.CurrentRow()} / {_querist.TotalRows()}";

        private void MovePrevious()
        {
            _mutator.MoveToPrevious();
            UpdateView(GridDetailMovement.MovedPrevious);
        }

        /// <summary>
        /// Next at the last row closes the page instead of moving.
        /// </summary>
        private void MoveNext()
        {
            if (_querist.HasNext())
            {
                _mutator.MoveToNext();
                UpdateView(GridDetailMovement.MovedNext);
            }
            else
                View.Post(v => v.Close());
        }

        /// <summary>
        /// Deletion runs only when the dialog's delete button is chosen; cancel does nothing.
        /// </summary>
        private void Delete(IDialogViewer dialogViewer) => dialogViewer.ShowQuestionDialog(_strings.DeleteRow, _strings.ConfirmDeleteRow, true, _strings.Delete, _strings.Cancel, DeleteAction, () => {}, true);
        private void DeleteAction()
        {
            _mutator.Delete();
            // Deleting a new row leaves nothing to show on this page, so it closes just as it does
            // when the grid is empty.
            if (_kind == GridDetailEditorKind.NewRow || _querist.TotalRows() == 0)
                View.Post(v => v.Close());
            else
                UpdateView(GridDetailMovement.Deleted);
        }

        private void Accept() => View.Post(v => v.Close());

        /// <summary>
        /// The state is read after the mutator acted, so the title and flags describe the row now
        /// selected.
        /// </summary>
        private void UpdateView(GridDetailMovement movement) => View.Post(v => v.Update(movement, _querist.CellSelectors(), _kind == GridDetailEditorKind.NewRow, GetTitle(), _querist.HasPrevious(), _querist.HasNext(), _querist.IsDeletable(), _loadMask.IsShowing));
    }
}
