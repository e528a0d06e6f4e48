/*
 * Adapts a running user step instance to the presenter's step interfaces. ControlGroups turns each
 * visible interaction item into a control group through a ControlSelectorFactory visitor, giving
 * the factory this bridge as focus handler and IsDominant as a predicate. The exit, acceptability
 * and layout queries read the same step, and TakeExit writes the chosen exit back onto it. Indexes
 * used by the per-group queries refer to positions in the step's full interaction item list,
 * hidden items included.
 */
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.Grid;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Impl.Execution.Controls.Logic;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Flow.Client.Runtime;
using CoreUIWorkflowInteractionItem = ElbeRix.Flow.Engine.Runtime.UI.InteractionItem;
using UserStepExit = ElbeRix.Flow.Client.Presenter.Execution.UserStepExit;
using ElbeRix.Flow.Client.Presenter.Execution;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    internal class UserStepBridge :
        IUserStepQuerist,
        IUserStepMutator,
        IControlFocusHandler
    {
        private readonly IExceptionCatcher _exceptionCatcher;
        private readonly Func<SubTask, Task<Job>> _startSubTask;
        private readonly Func<Errand, Task<Job>> _startErrand;
        private readonly Func<ItemCreationSubTask, Task<Job>> _createErrand;
        private readonly ColorCode _buttonColorCode;
        private readonly ColorCode _themeColorCode;
        private readonly IFeedbackService _errorFeedbackService;
        /// <summary>
        /// Movement that led to this step; automatic focus is only offered when it is Forwards.
        /// </summary>
        private readonly ExecutionMovement _lastMovement;
        private readonly IAutoFocusControlHandler _autoFocusControlHandler;

        private readonly UserStepInstance _step;
        private readonly IControlPresenterFactory _controlPresenterFactory;
        private readonly IGridViewModeProvider _gridViewModeProvider;
        private readonly Guid _executionId;

        public UserStepBridge(
            UserStepInstance step,
            IControlPresenterFactory controlPresenterFactory,
            IGridViewModeProvider gridViewModeProvider,
            Guid executionId,
            IExceptionCatcher exceptionCatcher,
            Func<SubTask, Task<Job>> startSubTask,
            Func<Errand, Task<Job>> startErrand,
            Func<ItemCreationSubTask, Task<Job>> createErrand,
            ColorCode buttonColorCode,
            ColorCode themeColorCode,
            IFeedbackService errorFeedbackService,
            ExecutionMovement lastMovement,
            IAutoFocusControlHandler autoFocusControlHandler)
        {
            _exceptionCatcher = exceptionCatcher;
            _startSubTask = startSubTask;
            _startErrand = startErrand;
            _createErrand = createErrand;
            _buttonColorCode = buttonColorCode;
            _themeColorCode = themeColorCode;
            _errorFeedbackService = errorFeedbackService;
            _lastMovement = lastMovement;
            _autoFocusControlHandler = autoFocusControlHandler;

            _step = step;
            _controlPresenterFactory = controlPresenterFactory;
            _gridViewModeProvider = gridViewModeProvider;
            _executionId = executionId;
        }

        public IEnumerable<IdentifiedControlGroup> ControlGroups(
            IControlGroupUpdateReceiver updateReceiver,
            Action controlValueChangedAction,
            IControlCompletedListener controlCompletedListener,
            IControlMoveFocusListener moveFocusListener)
        {
            // A new factory is built on each call, capturing the given listeners; the default-exit
            // flag comes from Exits, so a step with a single exit counts as having a default.
            var selectorFactory = new ControlSelectorFactory(
               _controlPresenterFactory,
               _gridViewModeProvider,
               updateReceiver,
               _executionId,
               controlValueChangedAction,
               _exceptionCatcher,
               _startSubTask,
               _startErrand,
               _createErrand,
               controlCompletedListener,
               moveFocusListener,
               _buttonColorCode,
               IsDominant,
               Exits().Any(x => x.IsDefault),
               () => _executionId,
               _themeColorCode,
               _errorFeedbackService,
               LastMovement(),
               this);

            // The index is paired with each item before hidden items are filtered out, so ids keep
            // their position in the full list: for items A, hidden B, C the groups get ids 0 and
            // 2. The query is deferred, so Accept runs again each time the result is enumerated.
            return _step.InteractionItems
                .Select((item, i) => new { item, i })
                .Where(r => !r.item.Hidden)
                .Select(r => new {item = r.item.Accept(selectorFactory), r.i})
                .Select(t => new IdentifiedControlGroup(
                    t.item.Item1,
                    t.item.Item2,
                    t.i));
        }

        /// <summary>
        /// Short-circuits when the step was reached by any movement other than Forwards, so the
        /// auto-focus handler is only asked after a forward move.
        /// </summary>
        public bool GetFocus(CoreUIWorkflowInteractionItem interactionItem) =>
            _lastMovement == ExecutionMovement.Forwards &&
            _autoFocusControlHandler.ShouldFocusControl(_step.InteractionItems, interactionItem);

        /// <summary>
        /// True when no other item in the step is an input item: with a label and one input, that
        /// input is dominant; with two inputs, neither is.
        /// </summary>
        private bool IsDominant(CoreUIWorkflowInteractionItem interactionItem) =>
            _step.InteractionItems.All(item => item == interactionItem || !(item is InputInteractionItem));

        public IEnumerable<UserStepExit> Exits()
        {
            // A step with exactly one exit marks that exit as default even if its own flag is
            // false.
            return _step
                .Exits
                .Select(e => new UserStepExit(e.Text, e.IsDefault || _step.Exits.Count == 1, e.Index, e.IsAlwaysEnabled, Actually.No<ColorCode>()));
        }

        /// <summary>
        /// With no input items All returns true, so a step made only of display items is always
        /// acceptable.
        /// </summary>
        public bool IsAcceptable() => _step.InteractionItems.OfType<InputInteractionItem>().All(i => i.IsOutputAcceptable);

        public ColorCode ThemeColorCodeForButton() => _buttonColorCode;

        public ExecutionMovement LastMovement() => _lastMovement;

        /// <summary>
        /// Read-only templates mark groups that scanning may skip; the index is the same full-list
        /// position used as the group id.
        /// </summary>
        public bool IsControlGroupSkippableWhenScanning(int index) => _step.InteractionItems[index].Template.IsReadOnly;

        public int LayoutRowOfControlGroup(int index) => _step.InteractionItems[index].LayoutRow;

        public StepInstanceId StepInstanceIdentifier() => new StepInstanceId(_step.Identity.ToString());

        public Guid UserStepIdentifier() => _step.UserStep.Identity;

        /// <summary>
        /// Matches the exit's Id against each step exit's Index; when none matches, the selected
        /// exit is set to the default value.
        /// </summary>
        public void TakeExit(UserStepExit exit) => _step.SelectedExitOrNull = _step.Exits.FirstOrDefault(e => e.Index == exit.Id);
    }
}
