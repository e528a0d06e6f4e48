/*
 * Page moves a notification can cause; the execution view needs the job's Guid.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Notification
{
    public interface INotificationView
    {
        void TransitionToLoggedInView();
        void TransitionToUnconnectedView();
        void TransitionToHomeView();
        void TransitionToExecutionView(Guid jobId);
    }
}
