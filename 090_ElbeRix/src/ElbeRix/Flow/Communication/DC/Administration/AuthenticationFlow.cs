namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    /// Describes the type of authentication flow Flow utilizes in OpenId Connect protocol
    /// </summary>
    public enum AuthenticationFlow
    {
        /// <summary>
        /// Authorization grant flow
        /// </summary>
        [SharedFriendlyName("Authorization Code Flow + PKCE")]
        AuthorizationCode,
        /// <summary>
        /// OAuth 2.0 standard authentication flow
        /// </summary>
        [SharedFriendlyName("Implicit Flow")]
        Implicit,
        /// <summary>
        /// Hybrid flow
        /// </summary>
        Hybrid,
    }
}
