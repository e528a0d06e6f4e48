/*
 * Handles an optional notification payload with a dialog viewer; as an IUICommand it becomes
 * startable through InLoadMask.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Notification
{
    public interface INotificationViewPresenter : IPagePresenter<INotificationView>
    {
        IUICommand<IMaybe<NotificationData>, IDialogViewer> OnHandleNotification { get; }
    }
}
