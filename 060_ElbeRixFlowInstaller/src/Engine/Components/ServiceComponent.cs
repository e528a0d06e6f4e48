/*
 * Installs, configures, carries over configuration for and removes the Windows service of an
 * environment. Install extracts the service package into ApplicationPath/EnvironmentName/Service,
 * then registers and starts a service named after the environment. Configure needs the server
 * install result, because it copies the server's URL into the ServerAddress setting of the
 * service's exe config. ExtractConfiguration and ApplyConfiguration share the configuration
 * dictionary: the first reads ServerAddress from the existing config file and the second writes it
 * back, so on one instance the extract must run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Components.InstallationResults;
using ElbeRix.Flow.Installer.Engine.ServiceManager;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic.Log;
using Microsoft.Web.Administration;

namespace ElbeRix.Flow.Installer.Engine.Components
{
    public class ServiceComponent : IComponentHandler
    {
        /// <summary>
        /// Holds values between ExtractConfiguration and ApplyConfiguration; only ServerAddress is
        /// stored.
        /// </summary>
        private readonly Dictionary<string, string> configuration = new Dictionary<string, string>();
        private readonly INcLogger logger;

        public int Priority => 2;
        public string Name => "service";
        public string DisplayName => "Win. Service";
        public string FolderName => "Service";
        public bool Required => true;
        public bool Inline => true;
        public bool HasAppPool => false;
        /// <summary>
        /// Dependencies is always empty here, so this is always false.
        /// </summary>
        public bool isDisabled => this.Dependencies().Any();
        public PackageType PackageType => PackageType.Service;

        public ServiceComponent(INcLogger logger)
        {
            this.logger = logger;
        }

        public Task<IInstallationResult> Install(IServerManager serverManager, InstallConfig config,
            Action<(ApplicationPool, Version)> bitConfigurator)
        {
            // The download is awaited inside the task, so the returned task completes only after
            // extraction and service start.
            return Task.Run<IInstallationResult>(async () =>
            {
                logger.LogInfo(config.EnvironmentName + " " + FolderName + ": INSTALLING");

                IPackageWrapper package = config.Packages[PackageType.Service];
                // Example: ApplicationPath C:\Apps and environment Prod give C:\Apps\Prod\Service.
                string servicePath = Path.Combine(config.ApplicationPath, config.EnvironmentName, FolderName);
                
                logger.LogDebug(config.EnvironmentName + " " + FolderName + ": EXTRACTING");
                // Extraction has to finish first, because InstallAndStart points the service at
                // the exe inside this folder.
                await package.DownloadAndExtract(servicePath);
                
                logger.LogDebug(config.EnvironmentName + " " + FolderName + ": INSTALLING AND STARTING SERVICE");
                InstallAndStart(config.EnvironmentName, servicePath);

                logger.LogInfo(config.EnvironmentName + " " + FolderName + ": INSTALLED");

                return new ServiceInstallationResult(servicePath);
            });
        }

        internal static void InstallAndStart(string environmentName, string servicePath)
        {
            // Example: environment Prod gives "Prod Service", which is used as both the service
            // name and the display name.
            string serviceName = GetServiceName(environmentName);
            string exePath = Path.Combine(servicePath, "ElbeRix.Flow.Server.WinService.exe");
            ServiceInstaller.InstallAndStart(serviceName, serviceName, "Elberix Flow Service", exePath);
        }

        public Task<bool> Configure(IServerManager serverManager, InstallConfig config, Dictionary<PackageType, IInstallationResult> installationResults)
        {
            return Task.Run<bool>(() => 
            {
                logger.LogInfo(config.EnvironmentName + " " + FolderName + ": CONFIGURING");

                // Both lookups throw if their key is missing, and the casts throw if a result has
                // another type, so the server install result must be in the dictionary before
                // Configure runs.
                ServiceInstallationResult serviceInstallationResult = (ServiceInstallationResult) installationResults[PackageType.Service];
                ServerInstallationResult serverInstallationResult = (ServerInstallationResult) installationResults[PackageType.Server];

                string configPath = Path.Combine(serviceInstallationResult.ServicePath, "ElbeRix.Flow.Server.WinService.exe.Config");
                var doc = XDocument.Load(configPath);
                // The null-conditional chain and FirstOrDefault turn a missing configuration,
                // appSettings or ServerAddress entry into null, so Configure returns false instead
                // of throwing.
                var appServer = doc.Element("configuration")?.Element("appSettings")?.Elements("add").FirstOrDefault(x => x.Attribute("key")?.Value == "ServerAddress");

                if (appServer == null)
                {
                    logger.LogInfo(config.EnvironmentName + " " + FolderName + ": CONFIGURE ABORTED");
                    return false;
                }

                // Points the service at the server component's URL, taken from its install result.
                appServer.Attribute("value").Value = serverInstallationResult.ComponentUrl;
                doc.Save(configPath);

                logger.LogInfo(config.EnvironmentName + " " + FolderName + ": CONFIGURED");

                return true;
            });
        }

        public Task Uninstall(IServerManager serverManager, UninstallConfig uninstallConfig)
        {
            return Task.Run(() =>
            {
                // Uses the same naming rule as install, so instance Prod targets "Prod Service";
                // if that service is not registered, Uninstall does nothing.
                string serviceName = GetServiceName(uninstallConfig.InstanceConfig.InstanceName);
                if (!ServiceInstaller.ServiceIsInstalled(serviceName))
                {
                    return;
                }

                logger.LogInfo(uninstallConfig.InstanceConfig.InstanceName + " " + FolderName + ": UNINSTALLING");
                ServiceInstaller.Uninstall(serviceName);
                logger.LogInfo(uninstallConfig.InstanceConfig.InstanceName + " " + FolderName + ": UNINSTALLED");
            });
        }

        public IEnumerable<Prerequisite> GetPrerequisites()
        {
            // No prerequisites; yield break gives an empty sequence.
            yield break;
        }

        public IEnumerable<Type> Dependencies()
        {
            return Enumerable.Empty<Type>();
        }

        public void ExtractConfiguration(string environmentName, ISite site)
        {
            logger.LogInfo(environmentName + " " + FolderName + ": ExtractConfiguration Start");
            
            // The config path starts from the server app's physical folder, with spaces in the
            // environment name turned into dots, so "My Env" resolves /My.Env.Server. It then goes
            // up one level into the sibling Service folder.
            var fileName = Path.Combine(Path.Combine(
                                            site.PhysicalPath(
                                                $"/{environmentName.Replace(' ', '.')}.Server")
                                            , "..", FolderName), "ElbeRix.Flow.Server.WinService.exe.Config");
            
            var doc = XDocument.Load(fileName);
            // Unlike FirstOrDefault in Configure, First throws when there is no ServerAddress
            // entry; the null check below only catches a missing configuration or appSettings
            // element.
            var appServer = doc.Element("configuration")?.Element("appSettings")?.Elements("add").First(x =>
                x.Attribute("key")?.Value == "ServerAddress");

            if (appServer == null)
            {
                throw new ProgrammerSanityException("Invalid service configuration");
            }

            // Clearing drops values from an earlier extraction, so only this file's address is
            // kept.
            this.configuration.Clear();
            this.configuration["ServerAddress"] = appServer.Attribute("value").Value;
            
            logger.LogInfo(environmentName + " " + FolderName + ": ExtractConfiguration End");
        }

        public void ApplyConfiguration(string environmentName, ISite site, Dictionary<PackageType, IInstallationResult> installationResults)
        {
            logger.LogInfo(environmentName + " " + FolderName + ": ApplyConfiguration Start");
            
            // Same path rule as ExtractConfiguration, so the value read there is written back to
            // the same file location.
            var fileName = Path.Combine(Path.Combine(
                site.PhysicalPath(
                    $"/{environmentName.Replace(' ', '.')}.Server")
                ,"..", FolderName), "ElbeRix.Flow.Server.WinService.exe.Config");
            
            var doc = XDocument.Load(fileName);
            var appServer = doc.Element("configuration")?.Element("appSettings")?.Elements("add").First(x =>
                x.Attribute("key")?.Value == "ServerAddress");

            if (appServer == null)
            {
                throw new ProgrammerSanityException("Invalid service configuration");
            }

            // Throws if ExtractConfiguration has not filled the dictionary on this instance.
            appServer.Attribute("value").Value = this.configuration["ServerAddress"];
            doc.Save(fileName);
            
            logger.LogInfo(environmentName + " " + FolderName + ": ApplyConfiguration End");
        }
        
        private static string GetServiceName(string environmentName) => $"{environmentName} Service";

        public bool PreUpgradeValidation(UpgradeResult upgradeResult, UpgradeConfig config, ISite site)
        {
            return true;
        }

        public void SetVersion(int major, int minor)
        {
            // N/A
        }

        public void SetAppPath(string appPath)
        {
        }

        /// <summary>
        /// Rebuilds the result with the same path rule Install uses, without touching the disk.
        /// </summary>
        public IInstallationResult RecreateInstallationResult(ISite site, string applicationPath, string environmentName)
        {
            return new ServiceInstallationResult(Path.Combine(applicationPath, environmentName, this.FolderName));
        }

        public bool ValidForVersion(int major, int minor)
        {
            // Only major version 6 with a minor version below 12 takes this component; for example
            // 6.11 does, but 6.12 and 7.0 do not.
            return major == 6 && minor < 12;
        }

        /// <summary>
        /// A service has no IIS settings or app pool, so this hook and the bitness hook below do
        /// nothing.
        /// </summary>
        public void ApplyIisConfiguration(IServerManager serverManager, ISite site, string environmentName)
        {
        }

        public void ApplyBitConfiguration(ApplicationPool appPool, Version version)
        {
        }
    }
}
