/*
 * Wraps an action so that a burst of calls runs it once, with the last call's argument, after a
 * quiet period given in milliseconds. Each call cancels the pending delay and starts a new one,
 * and the action runs through TaskScheduler.Default on a thread-pool thread rather than the
 * caller's thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Controls
{
    public static class DebounceExtension
    {
        public static Action<T> Debounce<T>(this Action<T> func, int milliseconds = 500)
        {
            CancellationTokenSource token = null;

            return (arg) =>
            {
                // Cancelling the old token ends its delay as canceled, so only the newest call
                // reaches func. Example: calls at 0, 200 and 400 ms with the default 500 run func
                // once at about 900 ms.
                token?.Cancel();
                token = new CancellationTokenSource();

                Task.Delay(milliseconds, token.Token)
                    .ContinueWith((task) =>
                    {
                        if (task.IsCompleted && !task.IsCanceled)
                        {
                            func(arg);
                        }
                    }, TaskScheduler.Default);
            };
        }

        public static Action Debounce(this Action func, int milliseconds = 500)
        {
            CancellationTokenSource token = null;

            return () =>
            {
                token?.Cancel();
                token = new CancellationTokenSource();

                Task.Delay(milliseconds, token.Token)
                    .ContinueWith((task) =>
                    {
                        if (task.IsCompleted && !task.IsCanceled)
                        {
                            func();
                        }
                    }, TaskScheduler.Default);
            };
        }
    }
}
