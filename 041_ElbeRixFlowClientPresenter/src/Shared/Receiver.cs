/*
 * Multicast publishers that keep a list of subscribers and hand every Publish to all of them.
 * Receiver carries no payload, Receiver<T> and Receiver<T1, T2> pass their arguments, and these
 * synchronous ones call handlers in subscription order; ReceiverAsync holds asynchronous handlers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class Receiver : IPublisher, ISubscribable
    {
        private readonly List<Action> _actions = new List<Action>();

        public void Publish()
        {
            _actions.ForEach(a => a());
        }

        public void Subscribe(Action action)
        {
            // Duplicates are kept, so an action subscribed twice runs twice per Publish.
            _actions.Add(action);
        }
    }

    public class ReceiverAsync : IPublisherAsync, ISubscribableAsync
    {
        private readonly List<Func<Task>> _actions = new List<Func<Task>>();

        public async Task Publish()
        {
            // Publish completes when the task from ForEachAsync over the handlers completes.
            await _actions.ForEachAsync(a => a());
        }

        public void Subscribe(Func<Task> func)
        {
            _actions.Add(func);
        }
    }

    public class Receiver<T> : IPublisher<T>, ISubscribable<T>
    {
        private readonly List<Action<T>> _actions = new List<Action<T>>();

        public void Publish(T message)
        {
            _actions.ForEach(a => a(message));
        }

        public void Subscribe(Action<T> action)
        {
            _actions.Add(action);
        }

        public void Unsubscribe(Action<T> action)
        {
            // Removes only the first matching delegate; an action that was never subscribed is
            // ignored.
            _actions.Remove(action);
        }
    }

    public class Receiver<T1, T2> : IPublisher<T1, T2>, ISubscribable<T1, T2>
    {
        private readonly List<Action<T1, T2>> _actions = new List<Action<T1, T2>>();

        public void Publish(T1 t1, T2 t2)
        {
            _actions.ForEach(a => a(t1, t2));
        }

        public void Subscribe(Action<T1, T2> action)
        {
            _actions.Add(action);
        }
    }
}
