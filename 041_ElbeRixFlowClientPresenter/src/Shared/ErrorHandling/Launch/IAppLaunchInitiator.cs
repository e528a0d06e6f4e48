/*
 * Callbacks a launch caller implements: busy state, success or failure outcome, and a hook that
 * may take an unhandled error type along with a retry delegate.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;

public interface IAppLaunchInitiator
{
	void SetBusy(bool isBusy);

	void OnLaunched(AppLaunchOutcome outcome);

	void OnLaunchFailed(LaunchRequest request, IFailureConsequence failure);

	bool TryHandleUnhandled(UnhandledErrorType type, Func<AppLaunchRetryConfig, Task> retry);
}
