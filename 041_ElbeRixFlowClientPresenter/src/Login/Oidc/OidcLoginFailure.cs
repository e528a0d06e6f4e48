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

        public string ErrorMessage { get; }
    }
}
