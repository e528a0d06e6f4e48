/*
 * Publishes without a message and returns an awaitable Task.
 */
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IPublisherAsync
    {
        Task Publish();
    }
}
