/*
 * Strings for launch prompts about expired data, with run and cancel choices.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.ErrorHandling.Launch;

public interface IAppLaunchInitiatorStrings : IStrings
{
	string ExpiredLocalData { get; }
	string ExpiredAppAllowExpiredMessage { get; }
	string Run { get; }
	string Cancel { get; }
}
