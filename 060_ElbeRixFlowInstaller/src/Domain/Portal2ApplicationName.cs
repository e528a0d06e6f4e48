namespace ElbeRix.Flow.Installer.Domain
{
    /// <summary>
    /// Entry assembly names of the Portal2 parts; the matching NuGet names add the "Elberix.Flow."
    /// prefix.
    /// </summary>
    public static class Portal2ApplicationName
    {
        /// <summary>
        /// The entry assembly name
        /// </summary>
        public const string FRONTEND = "Client.Portal2";
        public const string BACKEND = "Client.Portal2.Web.Api";
        public const string SESSION_SERVICE = "Client.Portal2.Session.Service";
    }
}
