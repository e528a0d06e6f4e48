namespace ElbeRix.Flow.Installer.Domain
{
    /// <summary>
    /// Each value must stay equal to "Elberix.Flow." plus the matching Portal2ApplicationName
    /// constant.
    /// </summary>
    public static class Portal2PackageName
    {
        /// <summary>
        /// Nuget name = entry assembly name + Elberix.Flow. prefix
        /// </summary>
        public const string FRONTEND = "Elberix.Flow.Client.Portal2";
        public const string BACKEND = "Elberix.Flow.Client.Portal2.Web.Api";
        public const string SESSION_SERVICE = "Elberix.Flow.Client.Portal2.Session.Service";
    }
}
