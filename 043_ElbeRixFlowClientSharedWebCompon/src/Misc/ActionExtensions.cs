namespace ElbeRix.Flow.Client.SharedWebComponents.Misc;

/// <summary>
/// Debounced actions: each call starts the wait again, and only the last call within the wait
/// runs, once the wait has passed without another call.
/// </summary>
public static class ActionExtensions
{
    public static Action<T> Debounce<T>(this Action<T> action, int milliseconds)
    {
        CancellationTokenSource last = null;
        return value =>
        {
            last?.Cancel();
            var current = last = new CancellationTokenSource();
            Task.Delay(milliseconds, current.Token).ContinueWith(t =>
            {
                if (!t.IsCanceled)
                {
                    action(value);
                }
            }, TaskScheduler.Default);
        };
    }

    public static Action Debounce(this Action action, int milliseconds)
    {
        var debounced = Debounce<bool>(_ => action(), milliseconds);
        return () => debounced(true);
    }
}
