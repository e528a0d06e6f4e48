using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Notification;
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Notification
{
    /// <summary>
    /// What a push notification's screen asks of the application state: whether a server is
    /// connected and a user logged in. Handover workflows are not started from a notification
    /// here, so no job is found for one and continuing it fails; reloading the executions
    /// succeeds without work (the home screen reloads its own).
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

        public IMaybe<Guid> JobIdOfStartedHandoverWorkflow(Guid id) => Actually.No<Guid>();

        public Task<Response> ReloadExecutions() => AsyncAction(() => { });

        public Task<Response> ContinueHandoverWorkflow(Guid id) =>
            AsyncAction(() => throw new InvalidOperationException("No handover workflow " + id + " was started from a notification."));
    }
}
