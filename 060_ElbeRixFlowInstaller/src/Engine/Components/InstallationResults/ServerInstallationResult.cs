/*
 * Immutable result of a server package install, holding the app name, component URL, storage path
 * and shared SSO secret, all set once by the constructor.
 */
namespace ElbeRix.Flow.Installer.Engine.Components.InstallationResults
{
    public class ServerInstallationResult : IInstallationResult
    {
        public string SsoCommonSecret { get; }
        public string StoragePath { get; }
        public string ComponentUrl { get; }
        public string AppName { get; }
        /// <summary>
        /// Fixed to Server, the key under which ServiceComponent.Configure finds this result and
        /// casts it.
        /// </summary>
        public PackageType PackageType => PackageType.Server;

        public ServerInstallationResult(
            string appName,
            string componentUrl,
            string storagePath,
            string ssoCommonSecret
        )
        {
            this.AppName = appName;
            this.ComponentUrl = componentUrl;
            this.StoragePath = storagePath;
            this.SsoCommonSecret = ssoCommonSecret;
        }
    }
}
