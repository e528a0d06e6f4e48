/*
 * Subscription returns a Guid token that is later passed to Unsubscribe.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface ISubscriber<out T>
    {
        Guid Subscribe(Action<T> action);
        void Unsubscribe(Guid token);
    }
}
