/*
 * Skips the wrapped action while the busy source reports busy, returning an already completed task
 * instead of running or queueing it.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

public sealed class BusyPresenterActionPolicy : IPresenterActionPolicy
{
    private readonly IBusySource _busySource;

    public BusyPresenterActionPolicy(IBusySource busySource)
    {
        _busySource = busySource;
    }

    public Task InvokeAsync(Func<Task> next)
    {
        return _busySource.IsBusy() ? Task.CompletedTask : next();
    }
}
