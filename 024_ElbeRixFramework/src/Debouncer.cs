/*
 * Debounces actions: each Run cancels the pending delay under a lock and starts a new one, so in a
 * burst of calls only the last action runs once its delay elapses.
 */
namespace ElbeRix.Framework;

public sealed class Debouncer : IDisposable
{
    private readonly Lock _lock = new Lock();
    private readonly int _delayInMilliseconds;
    private CancellationTokenSource? _cancelTokenSource;

    public Debouncer(int delayInMilliseconds)
    {
        _delayInMilliseconds = delayInMilliseconds;
    }

    public void Clear()
    {
        using Lock.Scope scope = _lock.EnterScope();
        _cancelTokenSource?.Cancel();
        _cancelTokenSource = null;
    }

    public void Run(Action action, bool forceRun = false)
    {
        CancellationTokenSource newCancelTokenSource;

        using (Lock.Scope scope = _lock.EnterScope())
        {
            _cancelTokenSource?.Cancel();
            newCancelTokenSource = new CancellationTokenSource();
            _cancelTokenSource = newCancelTokenSource;
        }

        // forceRun still cancels any pending action, but it runs this one synchronously on the
        // caller's thread.
        if (forceRun)
        {
            action();
            return;
        }

        Task.Delay(_delayInMilliseconds, newCancelTokenSource.Token)
            .ContinueWith((t) =>
            {
                // A canceled delay ends as canceled, so a superseded action is skipped. With a
                // delay of 300 and calls at 0 and 100 ms, only the second runs, near 400 ms.
                if (t.IsCompletedSuccessfully)
                {
                    action();
                }
            }, TaskScheduler.Default);
    }

    public void Dispose()
    {
        using Lock.Scope scope = _lock.EnterScope();
        _cancelTokenSource?.Dispose();
        _cancelTokenSource = null;
    }
}
