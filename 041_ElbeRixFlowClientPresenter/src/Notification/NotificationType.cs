/*
 * Notification kinds; Invalid is 0, so an unset value reads as Invalid.
 */
namespace ElbeRix.Flow.Client.Presenter.Notification
{
    public enum NotificationType
    {
        Invalid,
        HandOverJob,
        HelpRequest
    }
}
