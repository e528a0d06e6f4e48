namespace ElbeRix.Flow.Client.Presenter.Login.Oidc
{
    /// <summary>
    /// Carries the message for a failed OIDC sign-in.
    /// </summary>
    public class OidcLoginFailure
    {
        public OidcLoginFailure(string message)
        {
            ErrorMessage = message;
        }

        /// <summary>
        /// canRetry tells whether signing in again may help.
        /// </summary>
        public OidcLoginFailure(string message, bool canRetry) : this(message)
        {
            CanRetry = canRetry;
        }

        public string ErrorMessage { get; }

        public bool CanRetry { get; }
    }
}
