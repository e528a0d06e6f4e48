/*
 * Registers a parameterless callback; there is no unsubscribe.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface ISubscribable
    {
        void Subscribe(Action action);
    }
}
