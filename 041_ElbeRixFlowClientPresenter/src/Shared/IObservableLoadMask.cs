/*
 * Load mask that also reports its showing state and notifies subscribers with a bool.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public interface IObservableLoadMask : ILoadMask
    {
        bool IsShowing { get; }
        void Subscribe(Action<bool> action);
    }
}
