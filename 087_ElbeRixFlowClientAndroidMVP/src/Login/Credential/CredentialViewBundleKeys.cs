namespace ElbeRix.Flow.Client.Android.MVP.Login.Credential
{
    /// <summary>
    /// Util class that defines the names of intent keys used by <see cref="CredentialViewActivity"/>.
    /// </summary>
    public static class CredentialViewBundleKeys
    {
        /// <summary>
        /// Gets the Intent key to specify the value of the UserId argument.
        /// </summary>
        public static string UserIdKey => "se.elberix.flow.ng.userid";

        /// <summary>
        /// Gets the Intent key to specify the value of the OidcToken argument.
        /// </summary>
        public static string OidcTokenKey => "se.elberix.flow.ng.oidctoken";

        /// <summary>
        /// Gets the Intent key to specify the value of the LoginType argument.
        /// </summary>
        public static string LoginTypeKey => "se.elberix.flow.ng.logintype";

        /// <summary>
        /// Gets the Intent key to specify the value of the ServerAddress argument.
        /// </summary>
        public static string ServerAddressKey => "se.elberix.flow.ng.serveraddress";
    }
}
