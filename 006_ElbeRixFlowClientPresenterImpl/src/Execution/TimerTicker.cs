/*
 * Repeating ticker built on System.Timers.Timer. The action runs on every elapsed interval until
 * Stop, and Started reports whether a timer currently exists.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Feedback;
using System;
using System.Timers;
using Timer = System.Timers.Timer;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    public class TimerTicker : ITimerTicker
    {
        private readonly double _interval;
        private Timer _timer;

        public bool Started => _timer != null;

        public TimerTicker(double interval)
        {
            _interval = interval;
        }

        public void Start(Action action)
        {
            // The interval is in milliseconds, and AutoReset makes the timer fire repeatedly.
            // Elapsed runs on a thread-pool thread, so the action must not assume the caller's
            // thread.
            _timer = new Timer(_interval) { AutoReset = true };
            _timer.Elapsed += (s, e) => action();
            _timer.Start();
        }

        public void Stop()
        {
            // The null checks let Stop run before Start, and clearing the field makes Started
            // false again.
            _timer?.Stop();
            _timer?.Dispose();
            _timer = null;
        }
    }
}
