/*
 * Registers a callback taking two values; both types are covariant.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface ISubscribable<out T1, out T2>
    {
        void Subscribe(Action<T1, T2> action);
    }
}
