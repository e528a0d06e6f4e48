/*
 * Starts a timer that runs the given action, and stops it again.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    public interface ITimerTicker
    {
        public void Start(Action action);


        public void Stop();
    }
}
