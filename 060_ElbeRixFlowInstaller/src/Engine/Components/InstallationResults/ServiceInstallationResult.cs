/*
 * Result of a service install. It holds only the extracted service folder, which
 * ServiceComponent.Configure reads to find the service's config file, and has no web app, URL or
 * app name.
 */
namespace ElbeRix.Flow.Installer.Engine.Components.InstallationResults
{
    internal class ServiceInstallationResult : IInstallationResult
    {
        public ServiceInstallationResult(string servicePath)
        {
            this.ServicePath = servicePath;
        }

        public string ServicePath { get; private set; }
        public PackageType PackageType => PackageType.Service;
        public string ComponentUrl => null;
        public string AppName => null;
        public bool FileRightsError => false;
    }
}
