/*
 * Shows one errand of a sub-task as its own inline control and lets the user open it or remove it.
 * Initialize passes the view an Errand snapshot built from the querist. Open and Remove go through
 * the mutator and run inside the shared load mask. After a start, a started job id is passed to
 * the callback that opens the subworkflow.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.ErrandList;
using ElbeRix.Flow.Client.Presenter.Services;
using ElbeRix.Flow.Client.Presenter.Shared;
using static ElbeRix.Flow.Client.Presenter.Services.ErrorDispatcherExtensions;
using static ElbeRix.Framework.Util.MaybeExtensions;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.SubTask.InlineErrand
{
    public class SubTaskInlineErrandPresenter : ControlPresenter<ISubTaskInlineErrandView>, ISubTaskInlineErrandPresenter
    {
        private readonly ISubTaskErrandListQuerist _querist;
        private readonly ISubTaskErrandListMutator _mutator;
        private readonly int _errandIndex;
        private readonly Action<Guid> _openSubworkflow;
        private readonly IErrorDispatcher _errorDispatcher;

        public SubTaskInlineErrandPresenter(ISubTaskErrandListQuerist querist,
            ISubTaskErrandListMutator mutator,
            int errandIndex,
            Action<Guid> openSubworkflow,
            IObservableLoadMask loadMask,
            IErrorDispatcher errorDispatcher)
        {
            // Both commands are wrapped in the same load mask instance that was passed in, so a
            // running open or remove is reflected in that shared mask.
            OnOpen = new UICommand(Open).InLoadMask(loadMask);
            OnRemove = new UICommand(Remove).InLoadMask(loadMask);
            _querist = querist;
            _mutator = mutator;
            _errandIndex = errandIndex;
            _openSubworkflow = openSubworkflow;
            _errorDispatcher = errorDispatcher;
        }

        public IStartableCommand OnOpen { get; }
        public IStartableCommand OnRemove { get; }

        public override void Initialize(ISubTaskInlineErrandView view)
        {
            view.Initialize(new Errand(_querist, _errandIndex));
        }

        private async Task Open()
        {
            // Errors from the start are dispatched by RunBy. The job id lookup on the next line
            // runs whether or not the start succeeded.
            await _mutator.Start(_errandIndex).RunBy(_errorDispatcher);
            // The subworkflow opens only if a started job id exists. If there is none, nothing
            // else happens.
            _querist.JobIdOfStartedExecution(_errandIndex).IfSome(id => _openSubworkflow.Invoke(id));
        }

        private Task Remove()
        {
            return _mutator.Remove(_errandIndex);
        }
    }
}
