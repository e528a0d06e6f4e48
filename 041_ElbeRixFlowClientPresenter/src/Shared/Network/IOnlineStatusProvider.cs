/*
 * Reports whether the device is online; the enum below names outcomes of obtaining a session
 * token.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Network;

public interface IOnlineStatusProvider
{
	bool IsOnline();
}

public enum SessionTokenOutcome
{
	Usable,
	SignInCancelled,
	Unavailable
}
