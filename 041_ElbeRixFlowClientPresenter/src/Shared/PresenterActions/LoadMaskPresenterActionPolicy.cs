/*
 * Shows a load mask for the duration of a wrapped action and hides it afterwards, whether the
 * action succeeded or threw. One constructor runs show and hide through the UI thread runner. The
 * other maps them to setBusy(true) and setBusy(false).
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

public sealed class LoadMaskPresenterActionPolicy : IPresenterActionPolicy
{
    private readonly Action _show;
    private readonly Action _hide;

    public LoadMaskPresenterActionPolicy(ILoadMask loadMask, IUIThreadRunner uiThreadRunner)
        : this(() => uiThreadRunner.Run(loadMask.Show), () => uiThreadRunner.Run(loadMask.Hide))
    {
    }

    public LoadMaskPresenterActionPolicy(Action<bool> setBusy)
        : this(() => setBusy(true), () => setBusy(false))
    {
    }

    private LoadMaskPresenterActionPolicy(Action show, Action hide)
    {
        _show = show;
        _hide = hide;
    }

    public async Task InvokeAsync(Func<Task> next)
    {
        Exception? actionException = null;

        // If _show itself throws, next is skipped, but hide still runs below.
        try
        {
            _show();
            await next();
        }
        catch (Exception exception)
        {
            actionException = exception;
        }

        // Hide always runs after the action. If hide also fails after a failed action, both
        // exceptions surface together. Otherwise the exception from hide is rethrown.
        try
        {
            _hide();
        }
        catch (Exception exception)
        {
            if (actionException is not null)
            {
                throw new AggregateException(actionException, exception);
            }

            throw;
        }

        if (actionException is not null)
        {
            // The action's exception is rethrown only after hiding, with its original stack trace
            // kept.
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(actionException).Throw();
        }
    }
}
