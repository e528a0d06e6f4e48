/*
 * Drives a timer trigger: each tick of the injected ticker is routed through the execute wrapper,
 * which calls the handler with the current local time and then refreshes the screen.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Engine.Model.Triggers;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    public class TimerTrigger : ITrigger<DateTime>
    {
        private readonly ITimerTicker _timerTicker;
        private readonly Action _refreshScreen;
        private readonly Action<Action> _execute;

        public TimerTrigger(ITimerTicker timerTicker, Action refreshScreen, Action<Action> execute)
        {
            _timerTicker = timerTicker;
            _refreshScreen = refreshScreen;
            _execute = execute;
        }

        public DateTime Read() => DateTime.Now;

        public void Start(Func<DateTime, Task> onNext)
        {
            // Stopping first means a repeated Start stops the ticker before starting it with the
            // new handler.
            Stop();
            _timerTicker.Start(() =>
                _execute(async () =>
                {
                    await onNext(DateTime.Now);
                    // The refresh waits for the handler's task to finish, so the screen shows the
                    // handler's effects.
                    _refreshScreen();
                })
            );
        }

        public void Stop() => _timerTicker.Stop();
    }
}
