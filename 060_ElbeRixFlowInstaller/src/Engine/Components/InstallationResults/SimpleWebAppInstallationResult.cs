/*
 * Generic result of a web app install. The package type is passed in rather than fixed, so this
 * one class can describe different web packages by app name and URL.
 */
namespace ElbeRix.Flow.Installer.Engine.Components.InstallationResults
{
    public class SimpleWebAppInstallationResult : IInstallationResult
    {
        public SimpleWebAppInstallationResult(string appName, string componentUrl, PackageType packageType)
        {
            AppName = appName;
            ComponentUrl = componentUrl;
            PackageType = packageType;
        }

        public PackageType PackageType { get; private set; }
        public string ComponentUrl { get; private set; }
        public string AppName { get; private set; }
    }
}
