/*
 * Drops any call that arrives while an earlier wrapped action is still running, rather than
 * queueing it.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

public sealed class MutexPresenterActionPolicy : IPresenterActionPolicy
{
    private int _isRunning;

    public async Task InvokeAsync(Func<Task> next)
    {
        // Atomic claim: only the caller that changes 0 to 1 runs. Other callers return at once.
        if (Interlocked.CompareExchange(ref _isRunning, 1, 0) != 0)
        {
            return;
        }

        try
        {
            await next();
        }
        finally
        {
            // Releases the claim even when the action throws.
            Volatile.Write(ref _isRunning, 0);
        }
    }
}
