/*
 * Lays out a user step's controls in rows. The presenter supplies control selectors and a layout
 * through IUserStepView, the mapper turns each selector into a control view model, and the layout
 * groups those view models into the Rows collection. The presenter is told the current width class
 * at initialize and each time SetMeasureSpecsCommand runs. It also receives scanned values and
 * control focus changes. Rows is rebuilt from scratch on every Initialize, range update and layout
 * update.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid.Table;
using ElbeRix.Flow.Client.Presenter.Execution.Scanning;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.ViewModels.Misc;
using ElbeRix.Framework.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class UserStepViewModel 
        : ViewModel,
          IUserStepView
    {
        private readonly Cmd _setMeasureSpecsCommand;
        private readonly Cmd<ScannedValue> _onScanned;

        private readonly ControlViewModelMapper _mapper;
        /// <summary>
        /// Stays null until Initialize runs; ClickDefaultUserStepButton, FocusControl and
        /// ContainsGridOrCalendar all dereference it.
        /// </summary>
        private List<ControlViewModel> _controlViewModels;
        private readonly IUserStepPresenter _presenter;

        public UserStepViewModel(
            IUserStepPresenter presenter,
            Func<int> getScreenWidth,
            ITextMeasurerProvider textMeasurerProvider,
            GridCalculatedSizeState gridSizer,
            IColumnSizeLookup columnSizeLookup)
        {
            _presenter = presenter;

            // The mapper is created before the presenter is enrolled and started, so it already
            // exists for any Initialize call made during that start.
            _mapper = new ControlViewModelMapper(
                getScreenWidth,
                PresenterGotFocus, 
                textMeasurerProvider, 
                gridSizer,
                columnSizeLookup);

            presenter.Enrol(this);
            // The first width class comes from the width callback at construction time; for
            // example, a width of 800 maps to Medium.
            presenter.OnInitialize.Start(GetControlSpan(getScreenWidth.Invoke()));

            // Each run of the command reads the width again and sends its class to the presenter's
            // layout update.
            _setMeasureSpecsCommand = new Cmd(() => { presenter.OnUpdateLayout.Start(GetControlSpan(getScreenWidth.Invoke())); });

            _onScanned = new Cmd<ScannedValue>(scanned => { presenter.OnScannedValue.Start(scanned.Value); });
        }

        public ResettableCollection<RowViewModel> Rows { get; } = new ResettableCollection<RowViewModel>();

        public IControlLayout ControlLayout { get; private set; }

        public StepInstanceId StepInstanceId { get; private set; }

        public Guid UserStepIdentifier { get; private set; }

        public ICommand SetMeasureSpecsCommand => _setMeasureSpecsCommand;

        public ICommand OnScanned => _onScanned;

        public void ClickDefaultUserStepButton()
        {
            // First throws if no combined buttons view model is among the controls. The code finds
            // the index of the first button that is both default and enabled. The nullable cast
            // makes FirstOrDefault yield null rather than 0 when nothing matches, so index 0 stays
            // distinct from no match.
            var buttons = _controlViewModels.OfType<CombinedUserStepButtonsViewModel>().First();
            var index = buttons
                .Buttons.Select((button, index) => (button, index))
                .Where(pair => pair.button.IsDefault() && pair.button.IsEnabled())
                .Select(pair => (int?)pair.index)
                .FirstOrDefault();
            if (index is not null)
            {
                buttons.ClickCommand.Execute(index);
            }
        }

        public event EventHandler<FocusControlEventArgs> OnFocusControl;

        void IUserStepView.FocusControl(int index)
        {
            // Indexes at or past the end of the list are ignored; for a valid index, the control's
            // focused command runs before the event is raised.
            if (_controlViewModels.Count > index)
            {
                var viewModel = _controlViewModels[index];
                viewModel.ControlFocusedCommand.Execute(null);
                OnFocusControl?.Invoke(
                    this,
                    new FocusControlEventArgs(viewModel));
            }
        }

        /// <summary>
        /// Maps a width to a size class using the exclusive upper bounds 576, 768 and 992. For
        /// example, 575 gives ExtraSmall, 576 gives Small, 991 gives Medium, and 992 or more gives
        /// Large.
        /// </summary>
        private ControlWidth GetControlSpan(int width)
        {
            if (width < 576)
            {
                return ControlWidth.ExtraSmall;
            }

            if (width < 768)
            {
                return ControlWidth.Small;
            }

            if (width < 992)
            {
                return ControlWidth.Medium;
            }

            return ControlWidth.Large;
        }

        void IUserStepView.Initialize(StepInstanceId stepInstanceId, Guid userStepIdentifier, IReadOnlyList<IControlSelector> controlSelectors, IControlLayout layout)
        {
            StepInstanceId = stepInstanceId;
            UserStepIdentifier = userStepIdentifier;
            // Each selector is mapped once here; UpdateRows only regroups these existing view
            // models.
            _controlViewModels = controlSelectors.Select(c => c.Select(_mapper)).ToList();
            UpdateRows(layout);
        }

        void IUserStepView.UpdateControlRange(int start, int count, IReadOnlyList<IControlSelector> newControlSelectors, IControlLayout layout)
        {
            // Replaces count view models, beginning at start, with the newly mapped ones and then
            // rebuilds the rows; only this path raises a change for Rows itself.
            _controlViewModels.ReplaceRange(start, count, newControlSelectors.Select(c => c.Select(_mapper)));
            UpdateRows(layout);
            RaisePropertyChanged(nameof(Rows));
        }

        void IUserStepView.UpdateLayout(IControlLayout layout)
        {
            UpdateRows(layout);
            RaisePropertyChanged(nameof(ControlLayout));
        }

        private void UpdateRows(IControlLayout layout)
        {
            ControlLayout = layout;
            // Rows is cleared and refilled in place rather than replaced, so anything bound to
            // this same collection instance sees the change.
            Rows.Clear();
            // idx is the row's position in the layout's grouping and is passed on to each
            // RowViewModel.
            var rows = layout
                .InRows(_controlViewModels)
                .Select((vms, idx) => CreateControlRow(vms.ToList(), idx))
                .ToList();
            Rows.AddRange(rows);
        }

        private RowViewModel CreateControlRow(List<ControlViewModel> controlViewModels, int index)
        {
            // modifying cols to separate rows
            controlViewModels.ForEach(c =>
            {
                // Splits a 12-column span evenly using integer division: 2 controls get 6 each, 5
                // controls get 2 each and leave 2 columns unused, and 13 or more get 0. The span
                // is written onto the shared control view models, so each rebuild overwrites it.
                c.ColSpan = 12 / controlViewModels.Count;
            });
            return new RowViewModel(controlViewModels, index);
        }

        public bool ContainsGridOrCalendar()
        {
            // Checks only the top-level control view models, looking for any grid table or
            // calendar date picker.
            return _controlViewModels.OfType<GridTableViewModel>().Any() || _controlViewModels.OfType<CalendarDatePickerViewModel>().Any();
        }

        private void PresenterGotFocus(IControlPresenter presenter)
        {
            // Forwards a focus change from a mapped control to the step presenter.
            _presenter.OnFocusedControl.Start(presenter);
        }
    }
}
