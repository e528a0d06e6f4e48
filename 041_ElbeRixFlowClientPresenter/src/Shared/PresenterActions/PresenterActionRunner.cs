/*
 * Executes presenter actions through the background task runner and logs any exception they throw.
 * The awaited form and the fire-and-forget form share one error-logging wrapper.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

internal sealed class PresenterActionRunner
{
    private readonly IBackgroundTaskRunner _backgroundTaskRunner;
    private readonly IExceptionCaughtLogger _exceptionCaughtLogger;

    public PresenterActionRunner(
        IBackgroundTaskRunner backgroundTaskRunner,
        IExceptionCaughtLogger exceptionCaughtLogger)
    {
        _backgroundTaskRunner = backgroundTaskRunner;
        _exceptionCaughtLogger = exceptionCaughtLogger;
    }

    public Task RunAsync(Func<Task> execution)
    {
        // The returned task comes from the background runner, so callers can await completion.
        return _backgroundTaskRunner.RunInBackground(async () => await RunWithErrorLogging(execution));
    }

    public void Start(Func<Task> execution)
    {
        // Nothing is returned, so any exception from the execution is only logged.
        _backgroundTaskRunner.FireAndForget(async () => await RunWithErrorLogging(execution));
    }

    /// <summary>
    /// Catches every exception from the execution, logs it and returns it as a failure result
    /// instead of rethrowing. Success returns an empty success result.
    /// </summary>
    internal async Task<ResultWithFailure<Exception>> RunWithErrorLogging(Func<Task> execution)
    {
        try
        {
            await execution();
            return ResultWithFailure<Exception>.Success();
        }
        catch (Exception exception)
        {
            _exceptionCaughtLogger.Caught(exception);
            return ResultWithFailure<Exception>.Failure(exception);
        }
    }
}
