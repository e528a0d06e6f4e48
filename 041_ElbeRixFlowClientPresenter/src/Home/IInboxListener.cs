/*
 * Registers a callback that takes a bool about completed downloads.
 */
namespace ElbeRix.Flow.Client.Presenter.Home;

public interface IInboxListener
{
    void Subscribe(Action<bool> anyDownloadCompleted);
}
