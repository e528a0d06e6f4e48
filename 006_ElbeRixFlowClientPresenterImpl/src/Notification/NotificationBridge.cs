using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Notification;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Notification
{
    /// <summary>
    /// What a push notification's screen asks of the application state: whether a server is
    /// connected and a user logged in; it reloads the session's executions and continues a
    /// handed-over execution by its handover id, as taking it from the inbox does.
    /// </summary>
    public class NotificationBridge : Bridge, INotificationViewQuerist, INotificationViewMutator<Response>
    {
        private readonly IApplicationStateReader _state;

        public NotificationBridge(IApplicationStateReader state, IExceptionCatcher errorHandler) : base(errorHandler)
        {
            _state = state;
        }

        public bool IsConnected() => _state.ReadFlowServerContact().IsSome();

        public bool IsLoggedIn() => _state.ReadRuntimeSession().IsSome();

        public IMaybe<Guid> JobIdOfStartedHandoverWorkflow(Guid id) =>
            _state.ReadRuntimeSession().Bind(s => Actually.FromNullable(s.GetRunningJobIdByHandoverId(id)));

        public Task<Response> ReloadExecutions() => AsyncTask(async () => await Session().ReloadExecutions(false));

        public Task<Response> ContinueHandoverWorkflow(Guid id) => AsyncTask(async () => await Session().PickUpOrResumeHandedOverJob(id));

        private RuntimeSession Session() =>
            _state.ReadRuntimeSession().Otherwise(() => throw new InvalidOperationException("No user is logged in."));
    }
}
