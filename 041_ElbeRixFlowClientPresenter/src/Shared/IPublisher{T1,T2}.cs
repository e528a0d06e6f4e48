/*
 * Publishes a pair of values; both type parameters are contravariant.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IPublisher<in T1, in T2>
    {
        void Publish(T1 t1, T2 t2);
    }
}
