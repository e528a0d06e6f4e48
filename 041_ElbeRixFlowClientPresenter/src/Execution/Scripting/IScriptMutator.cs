/*
 * Declares caching script text and executing a script with an IAppLaunchInitiator.
 */
using ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;

namespace ElbeRix.Flow.Client.Presenter.Execution.Scripting;

public interface IScriptMutator
{
    Task CacheScript(string text);
    Task ExecuteScript(string script, IAppLaunchInitiator initiator);
}
