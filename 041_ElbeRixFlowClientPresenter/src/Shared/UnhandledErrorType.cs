/*
 * Kinds of unhandled launch errors passed to IAppLaunchInitiator.TryHandleUnhandled.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared;

public enum UnhandledErrorType
{
	None,
	ExpiredButAllowed,
	NotLatestVersionOfApplication
}
