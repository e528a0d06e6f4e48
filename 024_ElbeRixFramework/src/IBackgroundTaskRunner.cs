/*
 * Starts async work in the background, either returning the task or discarding it.
 */
namespace ElbeRix.Framework;

public interface IBackgroundTaskRunner
{
    void FireAndForget(Func<Task> backgroundFunc);
    Task RunInBackground(Func<Task> backgroundFunc);
}
