/*
 * Drives a join step's view: initialization posts the waiting and refresh texts, and the refresh
 * command asks the mutator to refresh and then moves forward when the querist says the step can
 * continue. Busy state flows from a private load mask to the view.
 */
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public class JoinStepPresenter : WorkflowStepPresenter<IJoinStepView>, IJoinStepPresenter
    {
        [NotNull] private readonly IJoinStepQuerist _querist;
        [NotNull] private readonly IJoinStepMutator _mutator;
        [NotNull] private readonly IJoinStepStrings _strings;
        [NotNull] private readonly Func<StepInstanceId, Task> _moveForwardAction;
        [NotNull] private readonly IObservableLoadMask _loadMask;

        public JoinStepPresenter
            ([NotNull] IJoinStepQuerist querist, [NotNull] IJoinStepMutator mutator,
                [NotNull] IJoinStepStrings strings, [NotNull] Func<StepInstanceId, Task> moveForwardAction)
        {
            _querist = querist;
            _mutator = mutator;
            _strings = strings;
            _moveForwardAction = moveForwardAction;

            _loadMask = new ObservableLoadMask();
            // Subscribed here so changes of the mask are posted to the view through
            // UpdateBusyness.
            _loadMask.Subscribe(UpdateBusyness);
            OnInitialize = new ActionStartableCommand(Initialize);
            OnRefresh = new UICommand(Refresh).InLoadMask(_loadMask);
        }

        [NotNull] public IStartableCommand OnInitialize { get; }
        [NotNull] public IStartableCommand OnRefresh { get; }

        /// <summary>
        /// The mask's current state is passed along so the view starts with the busy state of that
        /// moment.
        /// </summary>
        private void Initialize() => View.Post(v => v.Initialize(_strings.WaitingText, _strings.RefreshText, _loadMask.IsShowing));

        private async Task Refresh()
        {
            await _mutator.Refresh();
            // Checked only after the refresh has completed, so the decision uses the refreshed
            // state; when it is false nothing else happens.
            if (_querist.CanContinue())
            {
                await _moveForwardAction.Invoke(_querist.StepInstanceIdentifier());
            }
        }

        private void UpdateBusyness(bool busy) => View.Post(v => v.UpdateBusyness(busy));
    }
}
