/*
 * Publishes one message; T is contravariant.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IPublisher<in T>
    {
        void Publish(T message);
    }
}
