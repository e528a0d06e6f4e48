/*
 * Presents one sub-task as a row in a list. Initialize fills the view from the querist. Opening a
 * row does one of two things. A directly runnable sub-task is started, and on success its running
 * job is opened. Any other sub-task hands its identity to the errand-list callback. A refresh
 * command posts a new set of pills to the view as the errand count.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Services;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter.Values;
using static ElbeRix.Flow.Client.Presenter.Services.ErrorDispatcherExtensions;
using static ElbeRix.Framework.Util.MaybeExtensions;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.Item
{
    public class SubTaskListItemPresenter : ControlPresenter<ISubTaskListItemView>, ISubTaskListItemPresenter
    {
        private readonly ISubTaskListItemQuerist _querist;
        private readonly ISubTaskListItemMutator _mutator;
        private readonly Action<Guid> _openExecution;
        private readonly Action<Guid> _showErrandListAction;
        private readonly IErrorDispatcher _errorDispatcher;

        public override void Initialize(ISubTaskListItemView view)
        {
            view.Initialize(
                _querist.Title(),
                _querist.Icon(),
                _querist.IsEnabled(),
                _querist.Pills(),
                _querist.ThemeColorCode(),
                _querist.Identity()
            );
        }

        public SubTaskListItemPresenter(ISubTaskListItemQuerist querist,
            ISubTaskListItemMutator mutator,
            IObservableLoadMask loadMask,
            Action<Guid> openExecution,
            Action<Guid> showErrandListAction,
            IErrorDispatcher errorDispatcher)
        {
            _querist = querist;
            _mutator = mutator;
            _openExecution = openExecution;
            _showErrandListAction = showErrandListAction;
            _errorDispatcher = errorDispatcher;
            // Open runs inside the load mask that the group shares. Refresh is a plain command
            // with no mask.
            OnOpen = new UICommand(Open).InLoadMask(loadMask);
            OnRefreshSubtasks = new ActionStartableCommand(RefreshSubtasks);
        }

        public IStartableCommand OnOpen { get; }
        public IStartableCommand OnRefreshSubtasks { get; }

        private async Task Open()
        {
            // The choice of branch is made at open time, so a sub-task whose runnability has
            // changed takes the current path.
            if (_querist.IsDirectlyRunnable())
            {
                var result = await _mutator.Start().RunBy(_errorDispatcher);
                // The running execution is opened only after a successful start. Failures have
                // already gone to the error dispatcher.
                if (result.IsSuccess())
                {
                    _querist.JobIdOfRunningExecution().IfSome(_openExecution);
                }
            }
            else
            {
                // This may pass Guid.Empty when the sub-task has no identity, because Identity
                // maps an absent value to Guid.Empty.
                _showErrandListAction(_querist.Identity());
            }
        }

        private void UpdateSubtasks(ISubTaskListItemView view)
        {
            view.UpdateErrandCount(_querist.Pills());
        }

        private void RefreshSubtasks()
        {
            // The pills are read inside the posted callback, so they reflect the querist's state
            // when the view runs the update.
            View.Post(UpdateSubtasks);
        }
    }

    /// <summary>
    /// Returns this list-item presenter to the control mapper, so the view layer can pick its
    /// list-item control.
    /// </summary>
    internal class SubTaskListItemSelector : IControlSelector
    {
        private readonly ISubTaskListItemPresenter _presenter;

        public SubTaskListItemSelector(ISubTaskListItemPresenter presenter)
        {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper)
        {
            return mapper.SubTaskListItem(_presenter);
        }
    }
}
