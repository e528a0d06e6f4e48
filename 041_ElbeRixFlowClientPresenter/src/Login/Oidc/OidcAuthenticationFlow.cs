namespace ElbeRix.Flow.Client.Presenter.Login.Oidc
{
    /// <remarks>
    ///Different types reflect the different expectations for the authentication flow.
    ///https://openid.net/specs/openid-connect-core-1_0.html#Authentication
    /// </remarks>
    public enum OidcAuthenticationFlow
    {
        /// <summary>
        /// Which OpenID Connect flow the login client must follow.
        /// </summary>
        AuthorizationCode,
        Implicit
    }
}
