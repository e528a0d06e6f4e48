/*
 * Feeds scanner input into a trigger. Start subscribes to the scanner. Each scanned value is
 * wrapped in an async action and handed to the execute delegate; that action awaits the trigger's
 * handler and only afterwards refreshes the screen. Stop unsubscribes.
 */
using ElbeRix.Flow.Client.Presenter.Scanner;
using ElbeRix.Flow.Engine.Model.Triggers;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Presenter.Impl.Execution
{
    public class ScannerTrigger : ITrigger<string>
    {
        private readonly Action _refreshScreen;
        private readonly Action<Action> _execute;
        private readonly IScannerSubscriber _scannerSubscriber;

        public ScannerTrigger(Action refreshScreen, Action<Action> execute, IScannerSubscriber scannerSubscriber)
        {
            _refreshScreen = refreshScreen;
            _execute = execute;
            _scannerSubscriber = scannerSubscriber;
        }

        public void Start(Func<string, Task> onNext) => _scannerSubscriber.Subscribe(value => _execute(async () =>
        {
            // If the handler throws, the screen refresh below is skipped.
            await onNext(value);
            _refreshScreen();
        })); 

        public void Stop() => _scannerSubscriber.Unsubscribe();
    }
}
