namespace ElbeRix.Flow.Communication.DC.Administration
{
    /// <summary>
    /// Describes the supported grant type for the client in OAuth 2.0 standard auth flow
    /// </summary>
    public enum ClientType
    {
        /// <summary>
        /// All is zero, so it is the default when no grant type is set.
        /// </summary>
        All, Native, Web
    }
}
