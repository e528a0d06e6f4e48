/*
 * Runs a given Action, on the UI thread as its name states.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IUIThreadRunner
    {
        void Run(Action action);
    }
}
