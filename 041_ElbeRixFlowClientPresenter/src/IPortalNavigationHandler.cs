/*
 * Notified asynchronously, with the run mode, when execution completes.
 */
using ElbeRix.Flow.Client.Presenter.Login;

namespace ElbeRix.Flow.Client.Presenter;

public interface IPortalNavigationHandler
{
    ValueTask OnExecutionCompletion(RunMode runStateRunMode);
}
