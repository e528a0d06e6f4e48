/*
 * Queues delegates onto the thread pool with Task.Run; FireAndForget discards the resulting task.
 */
namespace ElbeRix.Framework;

public class BackgroundTaskRunner : IBackgroundTaskRunner
{
    public void FireAndForget(Func<Task> backgroundFunc) => RunInBackground(backgroundFunc);

    public Task RunInBackground(Func<Task> backgroundFunc) => Task.Run(backgroundFunc);
}
