/*
 * Routes an incoming push notification to a view transition, checking login and connection state
 * first. While logged in, a notification with data is dispatched by its type. Handover jobs reload
 * executions, publish an abort, continue the handover workflow and open the job's execution view,
 * while help requests and other types go to the home view. Missing data or a missing login brings
 * up a message dialog, and its confirm action posts the matching transition through _runner.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Notification
{
    public class NotificationViewPresenter : PagePresenter<INotificationView>, INotificationViewPresenter
    {
        private readonly INotificationViewQuerist _querist;
        private readonly INotificationViewMutator<CommandResult> _mutator;
        private readonly INotificationStrings _notificationStrings;
        private readonly IPublisherAsync _abort;
        private readonly IUIThreadRunner _runner;

        public NotificationViewPresenter(INotificationViewQuerist querist,
            INotificationViewMutator<CommandResult> mutator, 
            INotificationStrings notificationStrings,
            IPublisherAsync abort,
            IUIThreadRunner runner)
        {
            _querist = querist;
            _mutator = mutator;
            _notificationStrings = notificationStrings;
            _abort = abort;
            _runner = runner;
            OnHandleNotification = new UICommand<IMaybe<NotificationData>, IDialogViewer>(HandleNotification);
        }

        public IUICommand<IMaybe<NotificationData>, IDialogViewer> OnHandleNotification { get; }

        private async Task HandleNotification(IMaybe<NotificationData> notification, IDialogViewer dialogViewer)
        {
            // Login is tested before connection, so the two "have to log in" dialogs below apply
            // only when IsLoggedIn is false. IsConnected then chooses between the logged-in view
            // and the unconnected view.
            if (_querist.IsLoggedIn() && notification.TryGetValue(out var notificationData))
            {
                await HandleNotificationData(notificationData, dialogViewer);
            }
            else if (_querist.IsLoggedIn() && notification.IsNone())
            {
                dialogViewer.ShowMessageDialog(_notificationStrings.SomethingWentWrong,
                    Actually.No<string>(),
                    Actually.Yes<IStartableCommand>(new ActionStartableCommand(() =>
                        _runner.Run(() => View.Post(v => v.TransitionToHomeView())))));
            }
            else if (_querist.IsConnected())
            {
                dialogViewer.ShowMessageDialog("You have to log in to able to use the push notifications.", Actually.No<string>(), 
                    Actually.Yes<IStartableCommand>(new ActionStartableCommand(() => _runner.Run(() => View.Post(v => v.TransitionToLoggedInView())))));
            }
            else
            {
                dialogViewer.ShowMessageDialog("You have to log in to able to use the push notifications.", Actually.No<string>(), 
                    Actually.Yes<IStartableCommand>(new ActionStartableCommand(() => _runner.Run(() => View.Post(v => v.TransitionToUnconnectedView())))));
            }
        }

        private async Task HandleNotificationData(NotificationData notification, IDialogViewer dialogViewer)
        {
            if (notification.NotificationType == NotificationType.HandOverJob)
            {
               await HandleHandOverJob(notification.ExecutionId, dialogViewer);
            }
            else if (notification.NotificationType == NotificationType.HelpRequest)
            {
                HandleHelpRequest(notification.HelpRequestId);
            }
            else
            {
                View.Post(v => v.TransitionToHomeView());
            }
        }

        private void HandleHelpRequest(string helpRequestId)
        {
            View.Post(v => v.TransitionToHomeView());
        }

        private async Task HandleHandOverJob(Guid executionId, IDialogViewer dialogViewer)
        {
            // Executions are reloaded before anything else. Any result other than Fail continues,
            // while a Fail returns home without publishing the abort or touching the workflow.
            var reloadResult = await _mutator.ReloadExecutions();
            if (reloadResult == CommandResult.Fail)
            {
                View.Post(v => v.TransitionToHomeView());
                return;
            }

            // This is awaited before the handover call, so the abort runs only after a successful
            // reload and completes ahead of ContinueHandoverWorkflow.
            await _abort.Publish();
            var result = await _mutator.ContinueHandoverWorkflow(executionId);
            // After a failed handover the user stays on the current view until the dialog's action
            // posts the home transition.
            if (result == CommandResult.Fail)
            {
                dialogViewer.ShowMessageDialog(_notificationStrings.ExecutionRemovedOrArchived, Actually.No<string>(),
                    Actually.Yes<IStartableCommand>(new ActionStartableCommand(() => _runner.Run(() => View.Post(v => v.TransitionToHomeView())))));
            }
            else
            {
                // The job id is looked up only after the handover succeeds. When the querist has
                // none, the user lands on the home view instead of an execution view.
                _querist.JobIdOfStartedHandoverWorkflow(executionId).Switch(
                    jobId => View.Post(v => v.TransitionToExecutionView(jobId)),
                    () => View.Post(v => v.TransitionToHomeView()));
            }
        }
    }
}
