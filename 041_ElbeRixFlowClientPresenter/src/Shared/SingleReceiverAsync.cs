/*
 * Async single-slot publisher: Subscribe replaces the handler and Publish awaits it; until a
 * handler is subscribed, Publish completes at once.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class SingleReceiverAsync : IPublisherAsync, ISubscribableAsync
    {
        private Func<Task> _func = () => Task.CompletedTask;

        public async Task Publish()
        {
            await _func();
        }

        public void Subscribe(Func<Task> func)
        {
            _func = func;
        }
    }
}
