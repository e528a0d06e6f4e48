/*
 * Publishers with one subscriber slot: Subscribe replaces any earlier action, and the default
 * no-op makes publishing before any subscription harmless.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class SingleReceiver : IPublisher, ISubscribable
    {
        private Action _action = () => { };

        public void Publish()
        {
            _action();
        }

        public void Subscribe(Action action)
        {
            // The previous subscriber stops receiving.
            _action = action;
        }
    }

    public class SingleReceiver<T> : IPublisher<T>, ISubscribable<T>
    {
        private Action<T> _action = _ => { };

        public void Publish(T message)
        {
            _action(message);
        }

        public void Subscribe(Action<T> action)
        {
            _action = action;
        }
    }
}
