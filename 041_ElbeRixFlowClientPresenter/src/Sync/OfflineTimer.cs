/*
 * Runs a stored action repeatedly at a fixed interval using System.Timers.Timer, which raises
 * Elapsed on a thread-pool thread rather than on the caller's thread.
 */
using System;
using System.Timers;
using Timer = System.Timers.Timer;

namespace ElbeRix.Flow.Client.Presenter.Sync
{
    public class OfflineTimer : IOfflineTimer
    {
        private readonly Timer _runningTimer;

        private Action _currentAction;

        /// <summary>
        /// AutoReset keeps the timer repeating, for example every 30000 ms for a 30-second span,
        /// and Enabled false means nothing fires before Start.
        /// </summary>
        public OfflineTimer(TimeSpan interval)
        {
            _runningTimer = new Timer(interval.TotalMilliseconds)
            {
                AutoReset = true,
                Enabled = false
            };

            _runningTimer.Elapsed += (_, __) => _currentAction?.Invoke();
        }

        public void Start(Action action)
        {
            _currentAction = action;
            _runningTimer?.Start();
        }

        public void Stop()
        {
            _runningTimer?.Stop();
        }
    }
}
