/*
 * Text for interactive sign-in and reauthentication prompts. Fixed messages are properties, while
 * the methods build text around a connector or configuration name passed in.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared;

public interface IInteractiveAuthenticationStrings : IStrings
{
	string Cancel { get; }
	string Continue { get; }
	string Yes { get; }
	string GoToLogIn { get; }
	string Reauthenticate { get; }
	string ReauthenticateMessage { get; }
	string Authenticating { get; }
	string UserCanceledReauthentication { get; }

	string ReauthenticationRequiredText { get; }

	string ExternalAccessRequired { get; }

	string FailedConstructOAuthUrl { get; }

	string LoginWasCancelled { get; }

	/// <summary>
	/// These take a name and return the whole message, so the wording around the name stays with
	/// the implementer.
	/// </summary>
	string SignInTo(string connectorName);
	string CancelLoginScreen(string connectorName);
	string AuthenticationSuccessful(string connectorName);
	string AuthenticationFailure(string connectorName);
	string MissingConfiguration(string configurationName);
}
