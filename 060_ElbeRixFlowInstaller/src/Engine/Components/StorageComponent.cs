/*
 * Defines the Storage component, which installs as a plain web app through the shared base
 * sequence and is configured afterwards from the Server component's result. Install, Configure and
 * Uninstall each run their work through Task.Run and pass FolderName, "Storage", as the component
 * name, folder and uninstall name. Configure has to run after both Storage and Server are
 * installed, because it reads both of their entries from the results dictionary. It then writes
 * the Server's URL and a storage folder into the Storage app's web.config.
 */
using System.Threading.Tasks;
using System.Web.Configuration;

using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Components.Configurations;
using ElbeRix.Flow.Installer.Engine.Wrappers;

using ElbeRix.Framework.Diagnostic.Log;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Installer.Engine.Components
{
    public class StorageComponent : SimpleWebAppComponent, IComponentHandler
    {
        public int Priority { get { return 6; } }
        public string Name { get { return "storage"; } }
        public string DisplayName { get { return "Storage"; } }
        public override string FolderName { get { return "Storage"; } }
        public bool Required { get { return false; } }
        public bool Inline { get { return true; } }
		public bool HasAppPool { get { return true; } }
		public bool isDisabled { get { return this.Dependencies().Any(); } }

		public override PackageType PackageType { get { return PackageType.Storage; } }

        public StorageComponent(
            INcLogger logger,
            IInstallTools installTools,
            IWebConfigurationManager webConfiguration
            ) : base(logger, installTools, webConfiguration)
        {
        }

        public StorageComponent(INcLogger logger) : this(logger,
                                        new InstallToolsWrappers(logger),
                                        new DotNetWebConfigurationManager())
        { }

        public Task<IInstallationResult> Install(IServerManager serverManager,
                                     InstallConfig config,
                                     Action<(Microsoft.Web.Administration.ApplicationPool, Version)> bitConfigurator = null)
        {
            // Task.Run unwraps the async lambda, so the returned task completes only when the
            // whole install sequence has finished.
            return Task.Run<IInstallationResult>(() =>
                InstallWebApp(
                    serverManager,
                    config,
                    this.FolderName,
                    PackageType,
                    this.FolderName,
                    logger,
                    bitConfigurator));
        }

        /// <summary>
        /// Configures Storage module in web.config and in site configurations.
        /// </summary>
        public Task<bool> Configure(IServerManager serverManager, InstallConfig config, Dictionary<PackageType, IInstallationResult> installationResults)
        {
            return Task.Run(() =>
            {
                logger.LogInfo(config.EnvironmentName + " " + this.FolderName + ": CONFIGURING");

                var appName = installationResults[PackageType.Storage].AppName;
                // A failed ACL grant is only recorded here; configuration still continues and the
                // failure surfaces through the return value.
                var error = SetDirectorySecurity(serverManager, config, "Authenticator", logger, appName);

                // The Server entry must exist and be a ServerInstallationResult, otherwise the
                // lookup or the cast throws.
                var server = (Installer.Engine.Components.InstallationResults.ServerInstallationResult)installationResults[PackageType.Server];
                var flowApiUrl = server.ComponentUrl;
                var site = config.SelectedSite;

                var configuration = site.OpenWebConfiguration("/" + appName);
                // Both keys must already exist in the packaged web.config, because the settings
                // indexer yields null for an unknown key and the assignment would then throw.
                configuration.AppSettings.Settings["flowServerAddress"].Value = flowApiUrl;
                // Storage data goes into a sibling folder of the server's storage path, e.g.
                // "D:/Flow" becomes "D:/Flow/Storage-Data".
                configuration.AppSettings.Settings["StoragePath"].Value = server.StoragePath + "/" + FolderName + "-Data";
                configuration.Save();

                logger.LogInfo(config.EnvironmentName + " " + this.FolderName + ": CONFIGURED");

                // Negates the error flag, so true means the directory rights were granted; an
                // exception in the config steps faults the task rather than returning false.
                return !error;
            });
        }

        public Task Uninstall(IServerManager serverManager, UninstallConfig uninstallConfig)
        {
            return Task.Run(() => UninstallWebApp(serverManager, uninstallConfig, this.FolderName, logger));
        }

        public IEnumerable<Prerequisite> GetPrerequisites()
        {
            yield return new IisPrerequisite();
            yield return new AspNetPrerequisite();
        }
        
        public IEnumerable<Type> Dependencies()
        {
            // Declares the Portal component as this component's only dependency.
            return new[] { typeof(PortalComponent) };
        }

	}
}
