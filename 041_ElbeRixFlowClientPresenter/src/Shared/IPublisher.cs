/*
 * Publishes without a message.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IPublisher
    {
        void Publish();
    }
}
