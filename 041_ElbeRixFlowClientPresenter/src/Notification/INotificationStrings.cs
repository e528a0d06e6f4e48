/*
 * Texts for notification outcomes: an execution removed or archived, and a general error.
 */
namespace ElbeRix.Flow.Client.Presenter.Notification
{
    public interface INotificationStrings
    {
        string ExecutionRemovedOrArchived { get; }
        string SomethingWentWrong { get; }
    }
}
