/*
 * Runs one user step of a workflow on screen. At construction it loads the step's control groups
 * and builds its exit buttons, and it keeps one flat selector list covering every group. The view
 * receives that list and a row layout when it initializes. After that, group refreshes and range
 * updates change the flat list and post only the changed range to the view. Scanned values,
 * completed controls and hardware forward clicks use the same list to find the next control that
 * wants scanning focus, or to take the default exit. Exits record the choice through the mutator
 * and then call the move-forward callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ExternalApp;
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    /// <summary>
    /// Passes itself to the control groups as the receiver of range updates, the completion
    /// listener and the focus listener.
    /// </summary>
    public class UserStepPresenter : WorkflowStepPresenter<IUserStepView>, IUserStepPresenter, IControlGroupUpdateReceiver, IControlCompletedListener, IControlMoveFocusListener
    {
        private readonly IUserStepQuerist _querist;
        private readonly IUserStepMutator _mutator;
        private readonly IUserStepStrings _strings;
        private readonly Func<StepInstanceId, Task> _moveForwardAction;
        private readonly Func<Task> _quitAction;
        private readonly IReadOnlyList<IdentifiedControlGroup> _groups;
        private readonly IReadOnlyList<IStepButtonPresenter> _buttonPresenters;
        private readonly bool _addExitIfNoneExists;
        private readonly IFeedbackService _errorFeedbackService;
        private readonly ControlPresenterModes _controlPresenterModes;
        private readonly IUIThreadRunner _runner;
        private readonly IScannerListener _scannerListener;
        /// <summary>
        /// Maps a control selector back to its presenter, so flat selectors can be searched and
        /// compared by reference against a presenter.
        /// </summary>
        private readonly GenericControlMapper<IControlPresenter> _presenterMapper = new GenericControlMapper<IControlPresenter>(presenter => presenter);
        /// <summary>
        /// Replaced with a new list on each refresh or range update; every flat index and group
        /// offset sent to the view is read from it.
        /// </summary>
        private GroupedControlSelectorList<Guid> _selectors;
        /// <summary>
        /// Holds Whole until Initialize passes the view's minimum width; UpdateLayout compares
        /// against it to skip redundant layouts.
        /// </summary>
        private ControlWidth _currentMinControlWidth = ControlWidth.Whole;
        /// <summary>
        /// Holds nothing until the view reports a focused control; ScannedValue starts its search
        /// from here.
        /// </summary>
        private IMaybe<IControlPresenter> _focusedControlPresenter = Actually.No<IControlPresenter>();

        public UserStepPresenter(IUserStepQuerist querist, IUserStepMutator mutator, IUserStepStrings strings, 
            Func<StepInstanceId, Task> moveForwardAction, Func<Task> quitAction, bool addExitIfNoneExists,
            IFeedbackService errorFeedbackService, ControlPresenterModes controlPresenterModes, IUIThreadRunner runner,
            IScannerListener scannerListener)
        {
            _querist = querist;
            _mutator = mutator;
            _strings = strings;
            _moveForwardAction = moveForwardAction;
            _quitAction = quitAction;
            OnInitialize = new ActionStartableCommand<ControlWidth>(Initialize);
            OnRefresh = new ActionStartableCommand(Refresh);
            OnUpdateLayout = new ActionStartableCommand<ControlWidth>(UpdateLayout);
            OnFocusedControl = new ActionStartableCommand<IControlPresenter>(FocusedControl);
            OnScannedValue = new ActionStartableCommand<string>(ScannedValue);
            OnExternalAppResult = new ActionStartableCommand<ExternalAppResultModel>(ExternalAppResult);
            OnHardwareMoveForwardClick = new ActionStartableCommand(HardwareMoveForwardClick);
            _addExitIfNoneExists = addExitIfNoneExists;
            _errorFeedbackService = errorFeedbackService;
            _controlPresenterModes = controlPresenterModes;
            _runner = runner;
            _scannerListener = scannerListener;
            // ToList enumerates the querist's groups once, so the same group objects back every
            // later lookup by Id.
            _groups = querist.ControlGroups(this, ControlValueChanged, this, this).ToList();
            // The factory looks up a group's selectors by Id; the ids come from _groups, so First
            // always finds a match here.
            _selectors = new GroupedControlSelectorList<Guid>(_groups.Select(g => g.Id), id =>
                _groups.First(g => g.Id.Equals(id)).ControlGroup.ControlSelectors());
            // Must run after the mode, flag, strings and quit action fields are assigned, because
            // CreateButtonPresenters reads them; ToList creates each button presenter exactly
            // once.
            _buttonPresenters = CreateButtonPresenters().ToList();
        }

        public IStartableCommand<ControlWidth> OnInitialize { get; }
        public IStartableCommand OnRefresh { get; }
        public IStartableCommand<ControlWidth> OnUpdateLayout { get; }
        public IStartableCommand<IControlPresenter> OnFocusedControl { get; }
        public IStartableCommand<string> OnScannedValue { get; }
        public IStartableCommand<ExternalAppResultModel> OnExternalAppResult { get; }
        public IStartableCommand OnHardwareMoveForwardClick { get; }
        
        private void Initialize(ControlWidth minControlWidth)
        {
            _currentMinControlWidth = minControlWidth;
            // Button selectors are appended after all control selectors, so a flat index into
            // _selectors matches the view's control position.
            var selectors = _selectors.Concat(_buttonPresenters.Select(p => p.CreateSelector()));
            View.Post(view => view.Initialize(
                _querist.StepInstanceIdentifier(),
                _querist.UserStepIdentifier(),
                selectors.ToList(),
                CreateLayout(minControlWidth)));
        }

        private void Refresh()
        {
            _groups.Where(g => g.ControlGroup.WantsRefresh())
                .ForEach(g => RefreshGroup(g.Id));
        }

        /// <summary>
        /// previousCount is captured before the group is replaced, so the view knows how many old
        /// entries to remove at the group's offset.
        /// </summary>
        private void RefreshGroup(Guid groupId)
        {
            var previousCount = _selectors.CountForGroup(groupId);
            _selectors = _selectors.ReplaceGroup(groupId, GetGroup(groupId).ControlSelectors());
            // The offset and selectors are read from the _selectors field when the posted action
            // runs, not when it is posted.
            View.Post(view => _runner.Run(() => view.UpdateControlRange(_selectors.OffsetForGroup(groupId), previousCount,
                _selectors.SelectorsForGroup(groupId), CreateLayout(_currentMinControlWidth))));
        }

        /// <summary>
        /// Any value change can alter IsAcceptable, so every button re-evaluates whether it is
        /// enabled.
        /// </summary>
        private void ControlValueChanged() => _buttonPresenters.ForEach(p => p.UpdateEnabledness());

        private IControlLayout CreateLayout(ControlWidth minControlWidth)
        {
            // Two neighbouring groups may share a row only if their designed rows match and
            // neither is a ListSelectionGroup.
            var rows = _groups
                    .Select(g => new {Group = g.ControlGroup, DesignedLayoutRow = _querist.LayoutRowOfControlGroup(g.Index)})
                    .Split((x, y) => 
                        x.DesignedLayoutRow == y.DesignedLayoutRow 
                        && !(x.Group is ListSelectionGroup) 
                        && !(y.Group is ListSelectionGroup))
                    .Select(groups => groups.Select(g => g.Group).ToList());
            // The exit count never drops below 1, e.g. a step with 0 exits still lays out 1 button
            // slot.
            return new ControlLayout(minControlWidth, rows.ToList(), Math.Max(_querist.Exits().Count(), 1));
        }

        private void UpdateLayout(ControlWidth controlWidth)
        {
            if (_currentMinControlWidth == controlWidth) return;
            _currentMinControlWidth = controlWidth;
            View.Post(view => view.UpdateLayout(CreateLayout(_currentMinControlWidth)));
        }

        /// <summary>
        /// With no exits, a single quit button is added only when _addExitIfNoneExists is set;
        /// otherwise there is one combined presenter or one presenter per exit.
        /// </summary>
        private IEnumerable<IStepButtonPresenter> CreateButtonPresenters() =>
            !_querist.Exits().Any() ? CreateAutomaticExitIfWanted() : CreateExits();

        private IEnumerable<IStepButtonPresenter> CreateExits() => _controlPresenterModes.HasFlag(ControlPresenterModes.CombinedUserStepExits)
                ? new[] {CreateCombinedButtonPresenter()}
                : _querist.Exits().Select(CreateButtonPresenter);

        private IEnumerable<IStepButtonPresenter> CreateAutomaticExitIfWanted()
        {
            if (!_addExitIfNoneExists) return Enumerable.Empty<IStepButtonPresenter>();
            return new[] {
                new UserStepButtonPresenter(
                new FinalUserStepButtonQuerist(_strings, _querist.ThemeColorCodeForButton()), _quitAction)
            };
        }

        private IStepButtonPresenter CreateCombinedButtonPresenter()
        {
            var userStepExits = _querist.Exits().ToList();
            // The combined presenter reports a chosen item by index, and that index is looked up
            // in the same userStepExits list the items were built from, so both keep the same
            // order.
            return new CombinedUserStepButtonsPresenter(userStepExits.Select(exit => new UserStepButtonItem(new UserStepButtonSource(exit, () => IsAvailable(exit),
            _querist.ThemeColorCodeForButton(), _strings.DefaultTextForNextButton))).ToList(), i => TakeExit(userStepExits[i]));
        }     

        private IStepButtonPresenter CreateButtonPresenter(UserStepExit exit) => new UserStepButtonPresenter(
            new UserStepButtonSource(exit, () => IsAvailable(exit), _querist.ThemeColorCodeForButton(), _strings.DefaultTextForNextButton), 
            () => TakeExit(exit));

        /// <summary>
        /// An exit can be taken when the step is acceptable, or at any time if the exit is flagged
        /// as always available.
        /// </summary>
        private bool IsAvailable(UserStepExit exit) => _querist.IsAcceptable() || exit.IsAlwaysAvailable;

        /// <summary>
        /// The exit is recorded before moving forward, so the move-forward callback sees the step
        /// with its exit already chosen.
        /// </summary>
        private async Task TakeExit(UserStepExit exit)
        {
            _mutator.TakeExit(exit);
            await _moveForwardAction(_querist.StepInstanceIdentifier());
        }

        /// <summary>
        /// start is relative to the group. Example: the group sits at flat offset 5, with start 2,
        /// oldCount 1 and newCount 3; the view then replaces 1 control at index 7 with 3 new ones.
        /// </summary>
        public void Update(Guid controlGroupId, int start, int oldCount, int newCount)
        {
            var newSelectors = GetGroup(controlGroupId).ControlSelectors().Skip(start).Take(newCount).ToList();
            _selectors = _selectors.UpdateGroup(controlGroupId, start, oldCount, newSelectors);
            View.Post(view => _runner.Run(() => view.UpdateControlRange(
                    start + _selectors.OffsetForGroup(controlGroupId), oldCount, newSelectors,
                    CreateLayout(_currentMinControlWidth))));
        }

        /// <summary>
        /// First throws if the id belongs to no group.
        /// </summary>
        private IControlGroup GetGroup(Guid controlGroupId) => _groups.First(g => g.Id == controlGroupId).ControlGroup;

        /// <summary>
        /// Yields the groups after fromGroupId in order, or nothing if the id is not found.
        /// </summary>
        private IEnumerable<Guid> SubsequentGroups(Guid fromGroupId) => _groups
            .SkipWhile(g => g.Id != fromGroupId)
            .Skip(1)
            .Select(g => g.Id);

        /// <summary>
        /// Yields the groups before fromGroupId; if the id is not found, TakeWhile never stops and
        /// every group is returned.
        /// </summary>
        private IEnumerable<Guid> PreviousGroups(Guid fromGroupId) => _groups
            .TakeWhile(g => g.Id != fromGroupId)
            .Select(g => g.Id);

        private void ScannedValue(string value)
        {
            // The scanner listener may consume the value first, and then no control receives it.
            if(_scannerListener.OnValue(value)) return;
            // When no control has reported focus, the search starts from the first control that
            // wants scanning focus.
            var lastControl = AllControlPresenters().FirstOrNone(p => p.WantsScanningFocus);
            // Skip(index) keeps the starting presenter in the search, so the focused control gets
            // the value itself if it wants scanning focus; otherwise the next later one gets it.
            if(_focusedControlPresenter.Select(p => p.ToSome())
                .Otherwise(lastControl)
                .Bind(FindIndex)
                .Bind(FindNextScannablePresenter)
                .TryGetValue(out var presenter))
            {
                presenter.OnReceiveScannedValue.Start(value);
            }
            else
            {
                // No control could take the value, so only error feedback is given.
                _errorFeedbackService.Notify();
            }
        }

        private void HardwareMoveForwardClick()
        {
            // Does nothing unless a default exit exists and IsAvailable allows it.
            _querist.Exits().FirstOrNone(e => e.IsDefault)
                .Where(IsAvailable)
                .IfSome(exit => TakeExit(exit));
        }

        private IMaybe<IControlPresenter> FindNextScannablePresenter(int startingAtIndex) =>
            AllControlPresenters().Skip(startingAtIndex).FirstOrNone(p => p.WantsScanningFocus);

        /// <summary>
        /// Flattens every group's selectors, in group order, into their presenters; positions here
        /// equal flat view indices.
        /// </summary>
        private IEnumerable<IControlPresenter> AllControlPresenters() => _selectors.Select(sel => sel.Select(_presenterMapper));

        private IMaybe<int> FindIndex(IControlPresenter presenter) =>
            AllControlPresenters().FirstIndexOrNone(p => p == presenter);

        private void TakeDefaultExit()
        {
            // This skips the IsAvailable check; the only caller reaches it after
            // ShouldMoveForwardAfterScanning has required IsAcceptable.
            _querist.Exits().FirstOrNone(e => e.IsDefault).IfSome(exit => TakeExit(exit));
        }

        private void FocusControl(int index) => View.Post(view => view.FocusControl(index));

        private void FocusedControl(IControlPresenter controlPresenter)
            => _focusedControlPresenter = controlPresenter.ToSome();

        public void ControlCompleted(IControlPresenter presenter)
        {
            // The next target is searched only in later groups, never in the completed control's
            // own group.
            var (groupId, maybeIndex) = GetNextFocusableIndex(presenter);
            if(maybeIndex.TryGetValue(out var index))
            {
                FocusControl(index);
            }
            else
            {
                // If the presenter is not found in any group, groupId is empty and nothing
                // happens.
                if(groupId.SelectOrFalse(ShouldMoveForwardAfterScanning))
                {
                    TakeDefaultExit();
                }
            }
        }

        public void MoveToPreviousControl(IControlPresenter presenter) =>
            GetPreviousFocusableIndex(presenter).IfSome(FocusControl);

        public bool CanMoveToPreviousControl(IControlPresenter presenter) =>
            GetPreviousFocusableIndex(presenter).IsSome();
        
        public bool CouldMoveToNextControl(IControlPresenter presenter) =>
            GetNextFocusableIndex(presenter).nextFocusableIndex.IsSome();

        /// <summary>
        /// Finds the completed presenter's group by reference, then the flat index of the first
        /// selector wanting scanning focus in any later group. Both results are returned so
        /// ControlCompleted can decide about auto-advance when no index exists.
        /// </summary>
        private (IMaybe<Guid> groupId, IMaybe<int> nextFocusableIndex) GetNextFocusableIndex(IControlPresenter controlPresenter)
        {
            var wantsFocusMapper = new GenericControlMapper<bool>(p => p.WantsScanningFocus);
            var groupId = _selectors.FirstOrNone(sel => ReferenceEquals(sel.Select(_presenterMapper), controlPresenter))
                .Bind(_selectors.GroupForSelector);
            return (groupId, groupId.Select(SubsequentGroups).OtherwiseEmpty()
                .SelectMany(_selectors.SelectorsForGroup)
                .FirstOrNone(s => s.Select(wantsFocusMapper))
                .Bind(_selectors.IndexOf));
        }

        /// <summary>
        /// Same lookup in reverse: the last selector wanting scanning focus in any earlier group,
        /// or nothing if the presenter is not found.
        /// </summary>
        private IMaybe<int> GetPreviousFocusableIndex(IControlPresenter controlPresenter)
        {
            var wantsFocusMapper = new GenericControlMapper<bool>(p => p.WantsScanningFocus);
            return _selectors
                .FirstOrNone(sel => ReferenceEquals(sel.Select(_presenterMapper), controlPresenter))
                .Bind(_selectors.GroupForSelector)
                .Select(PreviousGroups)
                .OtherwiseEmpty()
                .SelectMany(_selectors.SelectorsForGroup)
                .Where(s => s.Select(wantsFocusMapper))
                .LastOrNone()
                .Bind(_selectors.IndexOf);
        }

        private bool ShouldMoveForwardAfterScanning(Guid groupId)
        {
            // Walks positions so it can pass each later group's designed Index, not its Id, to the
            // querist.
            var subsequentGroups = Enumerable.Range(0, _groups.Count).SkipWhile(i => _groups[i].Id != groupId)
                .Skip(1)
                .Select(i => _groups[i].Index);
            // Auto-advance needs an acceptable step, a default exit and every later group
            // skippable when scanning; with no later groups, All returns true.
            return _querist.IsAcceptable() &&
                _querist.Exits().Any(e => e.IsDefault) &&
                subsequentGroups.All(_querist.IsControlGroupSkippableWhenScanning);
        }

        /// <summary>
        /// Every presenter that wants external results receives a new model copied from the
        /// incoming one; it is not filtered by ControlId here.
        /// </summary>
        private void ExternalAppResult(ExternalAppResultModel resultModel) =>
        AllControlPresenters().Where(p => p.WantsExternalResult)
                .ForEach(presenter => presenter.OnExternalAppResult.Start(new ExternalAppResultModel(
                    resultModel.Success,
                    resultModel.Parameters,
                    resultModel.ControlId
                )));
    }
}
