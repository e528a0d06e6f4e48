/*
 * Presents the grouped, filterable list of a list selection step. The view receives a lazily built
 * sequence of category headers and rows, and every user action goes through the mutator. Redraws
 * of single rows arrive through the selected and deselected subscriptions, while list-wide changes
 * are posted directly after collapsing, filtering or scanning. For single-choice lists, a tap or a
 * matching scan publishes the completed signal, and camera scans follow the same path as hardware
 * scans.
 */
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.CameraScanner;
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection.List
{
    public class ListSelectionListPresenter : ControlPresenter<IListSelectionListView>, IListSelectionListPresenter
    {
        private readonly IListSelectionQuerist _querist;
        private readonly IListSelectionMutator _mutator;
        private readonly IListSelectionStrings _strings;
        private readonly IFeedbackService _errorFeedbackService;
        private readonly ICameraScannerService _cameraScannerService;
        private readonly IPublisher _completed;
        private readonly ListSelectionItemCollection<Either<ListSelectionListCategory, ListSelectionListRow>> _items;
        private readonly bool _shouldGetAutoFocus;
        /// <summary>
        /// Set by the first Initialize, so only that call can request automatic focus.
        /// </summary>
        private bool _hasBeenInitializedBefore;

        public ListSelectionListPresenter(IListSelectionQuerist querist, IListSelectionMutator mutator, IListSelectionStrings strings, ISubscribable<ListSelectionPosition> positionSelected, ISubscribable<ListSelectionPosition> positionDeselected, IFeedbackService errorFeedbackService, ICameraScannerService cameraScannerService, IPublisher completed, bool shouldGetAutoFocus)
        {
            _querist = querist;
            _mutator = mutator;
            _strings = strings;
            _errorFeedbackService = errorFeedbackService;
            _cameraScannerService = cameraScannerService;
            _completed = completed;
            _shouldGetAutoFocus = shouldGetAutoFocus;
            OnToggleCategory = new ActionStartableCommand<ListSelectionCategoryPosition>(ToggleCategory);
            OnLongToggleCategory = new ActionStartableCommand<ListSelectionCategoryPosition>(LongToggleCategory);
            OnToggleSelected = new ActionStartableCommand<ListSelectionPosition>(ToggleSelected);
            OnChangeFilter = new ActionStartableCommand<string>(ChangeFilter);
            OnRequestCameraScanner = new UICommand(RequestCameraScanner);
            // The collection gets no prompt entry here, so its prompt count is zero and indices
            // start at the first category header. Headers become ListSelectionListCategory and
            // positions become ListSelectionListRow, and both read live from the querist.
            _items = new ListSelectionItemCollection<Either<ListSelectionListCategory, ListSelectionListRow>>(Actually.No<Either<ListSelectionListCategory, ListSelectionListRow>>(), querist, mutator, cat => new ListSelectionListCategory(cat, querist), pos => new ListSelectionListRow(pos, querist));
            // These subscriptions are how the presenter learns of selection changes, including
            // ones made through scans.
            positionDeselected.Subscribe(PositionDeselected);
            positionSelected.Subscribe(PositionSelected);
        }

        public IStartableCommand<ListSelectionCategoryPosition> OnToggleCategory { get; }

        public IStartableCommand<ListSelectionCategoryPosition> OnLongToggleCategory { get; }

        public IStartableCommand<ListSelectionPosition> OnToggleSelected { get; }

        public IStartableCommand<string> OnChangeFilter { get; }

        public IUICommand OnRequestCameraScanner { get; }

        public override void Initialize(IListSelectionListView view)
        {
            // The view gets everything in one call: the prompt, the live items, the strings, the
            // selection mode, the current filter, the row styles, camera availability, the
            // selectable total and whether to take focus.
            view.Initialize(_querist.Prompt(), _items, _strings, _querist.AllowMultiSelection(), _querist.SearchFilter(), _querist.HasRowStyles(), _cameraScannerService.IsCameraScannerAvailable(), _querist.TotalAmountOfSelectableItems(), FocusControl());
            _hasBeenInitializedBefore = true;
        }

        private bool FocusControl() => !_hasBeenInitializedBefore && _shouldGetAutoFocus;

        private void ToggleCategory(ListSelectionCategoryPosition category)
        {
            var range = _items.ToggleCategory(category);
            // Only the slice that changed is redrawn. With a range starting at 6 and a new count
            // of 3, items 6 to 8 are sent with the range; a collapse has a new count of 0 and
            // sends an empty slice.
            View.Post(v => v.UpdateList(_items.Skip(range.Index).Take(range.NewCount), range));
        }

        private void LongToggleCategory(ListSelectionCategoryPosition category)
        {
            _items.LongToggleCategory(category);
            // Every category may have changed state, so the whole list is sent again together with
            // the current filter.
            View.Post(v => v.UpdateList(_items, _querist.SearchFilter()));
        }

        private void ToggleSelected(ListSelectionPosition position)
        {
            // A tap can deselect only when several rows may be chosen or an empty selection is
            // allowed. Otherwise, tapping an already selected row selects it again.
            if (_querist.AllowMultiSelection() || _querist.AllowEmpty())
            {
                if (_querist.IsSelected(position))
                {
                    _mutator.Deselect(position);
                    return;
                }
            }
            _mutator.Select(position);
            // Single-choice lists complete on the first selection made by tap. A single-choice
            // list that allows empty selection and is tapped on its selected row returns above
            // without completing.
            if (!_querist.AllowMultiSelection())
                _completed.Publish();
        }

        private void ChangeFilter(string value)
        {
            // An unchanged filter skips both the mutator and the redraw. Scans also reach this
            // method as the filter callback, so a repeated identical value does nothing.
            if (value == _querist.SearchFilter())
                return;

            _mutator.UpdateFilter(value);

            View.Post(v=>v.UpdateList(_items, _querist.SearchFilter()));
        }

        protected override void ReceiveScannedValue(string value)
        {
            // Matching is left to the mutator. It calls onMatch on a match, reports a miss through
            // the feedback service, or narrows the list through ChangeFilter.
            _mutator.HandleScannedValue(value, onMatch: () =>
                                  {
                                      if (_querist.AllowMultiSelection())
                                          return;
                                      // For single choice, a match closes the view and completes
                                      // the step. In multi-select, the list stays open for further
                                      // scans.
                                      View.Post(v => v.Close());
                                      _completed.Publish();
                                  }, _errorFeedbackService.Notify, ChangeFilter);
        }

        /// <summary>
        /// Only redraws the row: a tap completes the step in ToggleSelected and a scan on its
        /// match, so a single-choice scan completes it once.
        /// </summary>
        private void PositionSelected(ListSelectionPosition position)
        {
            View.Post(v => v.UpdateItemSelectedness(position, true));
        }

        private void PositionDeselected(ListSelectionPosition position)
        {
            View.Post(v => v.UpdateItemSelectedness(position, false));
        }

        /// <summary>
        /// When the camera returns no value nothing happens. A captured code goes through
        /// ReceiveScannedValue exactly like a hardware scan.
        /// </summary>
        private async Task RequestCameraScanner()
        {
            (await _cameraScannerService.TryScan(CameraScanOverlay.Regular)).IfSome(ReceiveScannedValue);
        }
    }
}
