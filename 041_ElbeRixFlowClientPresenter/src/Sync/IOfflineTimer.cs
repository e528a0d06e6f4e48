/*
 * Starts running an action on a timer, and stops that timer.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Sync
{
    public interface IOfflineTimer
    {
        void Start(Action action);

        void Stop();
    }
}
