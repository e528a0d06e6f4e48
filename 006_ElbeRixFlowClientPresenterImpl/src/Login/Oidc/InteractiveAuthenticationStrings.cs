/*
 * Supplies the localized texts for the interactive authentication screens by reading them from an
 * injected Translations instance. Plain properties return a translation as it is. The methods that
 * take a connector or configuration name insert that name into a translated format pattern with
 * string.Format.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Login.Oidc
{
    public class InteractiveAuthenticationStrings : IInteractiveAuthenticationStrings
    {
        private readonly Translations _translations;

        public InteractiveAuthenticationStrings(Translations translations)
        {
            _translations = translations;
        }
        /// <summary>
        /// These properties are expression-bodied, so each access reads the current translation
        /// instead of a value cached at construction.
        /// </summary>
        public string Yes => _translations.Yes;

        public string GoToLogIn => _translations.GoToLogIn;

        public string Cancel => _translations.Cancel;

        public string Continue => _translations.Continue;

        public string Reauthenticate => _translations.Reauthenticate;

        public string ReauthenticateMessage => _translations.ReauthenticateMessage;

        public string Authenticating => _translations.Authenticating;

        public string UserCanceledReauthentication => _translations.UserCanceledReauthentication;

        public string SignInTo(string connectorName)
        {
            // The name fills placeholder {0}, so a pattern of "Sign in to {0}" with "Mail" gives
            // "Sign in to Mail". A pattern that names a higher index makes string.Format throw a
            // FormatException.
            return string.Format(_translations.SignInTo, connectorName);
        }

        public string CancelLoginScreen(string connectorName)
        {
            return string.Format(_translations.AreYouSureCancel, connectorName);
        }

        public string ReauthenticationRequiredText => _translations.ReauthenticationRequiredText;

        public string ExternalAccessRequired => _translations.ExternalAccessRequired;

        /// <summary>
        /// This reads FailedContructOAuthUrl, spelled as it is on Translations.
        /// </summary>
        public string FailedConstructOAuthUrl => _translations.FailedContructOAuthUrl;

        public string AuthenticationSuccessful(string connectorName)
        {
            return string.Format(_translations.AuthenticationToWasSuccessful, connectorName);
        }

        public string AuthenticationFailure(string connectorName)
        {
            return string.Format(_translations.AuthenticationToWasUnsuccessful, connectorName);
        }

        public string LoginWasCancelled => _translations.LoginWasCancelled;

        public string MissingConfiguration(string configurationName)
        {
            return string.Format(_translations.AuthenticationConfigurationIsMissing, configurationName);
        }
    }
}
