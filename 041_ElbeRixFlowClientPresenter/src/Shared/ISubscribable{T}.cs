/*
 * Registers a callback for values of T; T is covariant.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface ISubscribable<out T>
    {
        void Subscribe(Action<T> action);
    }
}
