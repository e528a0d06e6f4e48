using Microsoft.Web.Administration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ElbeRix.Flow.Installer.Engine.Components.Configurations;
using ElbeRix.Flow.Installer.Engine.Components.InstallationResults;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Helpers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Framework.Diagnostic.Log;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Configuration;

namespace ElbeRix.Flow.Installer.Engine.Components
{
    public class Portal2ClientComponent : HttpsConfigurableWebAppComponent, IComponentHandler
    {
        public int Priority => 8;
        public string Name { get { return "portal2Client"; } }
        public string DisplayName { get { return "Portal 2 Client"; } }
        public override string FolderName { get { return "Portal2Client"; } }
        public bool Required { get { return false; } }
        public bool Inline { get { return true; } }
        public bool HasAppPool { get { return false; } }

        /// <summary>
        /// Dependencies always yields Portal2Component, so this always returns true.
        /// </summary>
        public bool isDisabled
        {
            get
            {
                return Dependencies().Any();
            }
        }

        public override PackageType PackageType { get { return PackageType.Portal2Client; } }

        public Portal2ClientComponent(INcLogger logger, IInstallTools installTools, IWebConfigurationManager webConfiguration) : base(logger, installTools, webConfiguration)
        {
        }

        public Portal2ClientComponent(INcLogger logger) : this(logger, new InstallToolsWrappers(logger), new DotNetWebConfigurationManager())
        {
        }
        
        /// <summary>
        /// bitConfigurator is not passed on; Task.Run unwraps the inner task returned by
        /// InstallPortalNgClient.
        /// </summary>
        public Task<IInstallationResult> Install(IServerManager serverManager, InstallConfig config, Action<(ApplicationPool, Version)> bitConfigurator)
        {
            return Task.Run(() =>
            {
                return InstallPortalNgClient(serverManager, config);
            });
        }

        /// <summary>
        /// installationResults must hold entries for Portal2Client, Server and Portal2, or the
        /// indexer throws KeyNotFoundException; the Server and Portal2 entries must also be the
        /// cast types.
        /// </summary>
        public Task<bool> Configure(IServerManager serverManager, InstallConfig config, Dictionary<PackageType, IInstallationResult> installationResults) 
        {
            return Task.Run(() =>
            {
                logger.LogInfo(config.EnvironmentName + " " + FolderName + ": CONFIGURING");

                var site = config.SelectedSite;
                var iisAppName = installationResults[PackageType.Portal2Client].AppName;
                // The component folder is taken as the directory holding the application's
                // web.config, which is where uris.json is looked up under assets.
                var componentPath = Path.GetDirectoryName(site.OpenWebConfiguration("/" + iisAppName).FilePath);
                var serverInstallationResult = (ServerInstallationResult)installationResults[PackageType.Server];
                var flowServerAddress = config.ServerBaseUrl.TrimEnd('/') + "/" + serverInstallationResult.AppName;
                var portalInstallationResults = (SimpleWebAppInstallationResult)installationResults[PackageType.Portal2];
                var portalAddress = config.ServerBaseUrl.TrimEnd('/') + "/" + portalInstallationResults.AppName;
                var portalUri = portalAddress;
                if (!portalUri.EndsWith("/"))
                {
                    portalUri += @"/";
                }

                // Without an authenticator install, flowWebAuthenticator is written as an empty
                // string rather than omitted.
                var flowWebAuthenticator = string.Empty;
                if (installationResults.TryGetValue(PackageType.Authenticator, out var authResult))
                {
                    var authInstallationResults = (SimpleWebAppInstallationResult)authResult;
                    flowWebAuthenticator = config.ServerBaseUrl.TrimEnd('/') + "/" + authInstallationResults.AppName;
                }

                var version = config.Packages[PackageType.Portal2Client].Version;

                var urisConfigPath = $@"{componentPath}\assets\uris.json";
                var urisConfigText = File.ReadAllText(urisConfigPath);
                // Keys not assigned below survive the rewrite unchanged; assigning through the
                // indexer adds any key that is missing.
                var uris = JsonConvert.DeserializeObject<JObject>(urisConfigText);
                uris["path"] = portalAddress + "/api/";

                // pluginsPath is dropped whenever present.
                if (uris["pluginsPath"] != null)
                    uris.Property("pluginsPath").Remove();

                uris["flowServerAddress"] = flowServerAddress;
                uris["version"] = version.ToString();
                uris["flowWebAuthenticator"] = flowWebAuthenticator;
                uris["executionUrl"] = portalUri;

                var updatedUrisJson = JsonConvert.SerializeObject(uris, Newtonsoft.Json.Formatting.Indented);
                File.WriteAllText(urisConfigPath, updatedUrisJson);
                logger.LogInfo(config.EnvironmentName + " " + FolderName + ": CONFIGURED");
                return true;
            });
        }

        public Task Uninstall(IServerManager serverManager, UninstallConfig uninstallConfig)
        {
            return Task.Run(() =>
            {
                return UninstallWebApp(serverManager, uninstallConfig, "Portal2Client", logger);
            });
        }

        public IEnumerable<Prerequisite> GetPrerequisites()
        {
            yield return new IisPrerequisite();
        }

        public IEnumerable<Type> Dependencies()
        {
            return new []{typeof(Portal2Component)};
        }

        private async Task<IInstallationResult> InstallPortalNgClient(IServerManager serverManager, InstallConfig config)
        {
            // The application pool is named after the site plus the IIS app name, and the name
            // returned by AddApplicationPool is the one used afterwards.
            var clientName = AppComponent.GetIisAppName(config.EnvironmentName, "Portal2Client");
            var appPoolName = config.SelectedSite.Name() + "." + clientName;
            appPoolName = serverManager.AddApplicationPool(appPoolName);

            var path = Path.Combine(config.ApplicationPath, config.EnvironmentName, FolderName);
            logger.LogDebug(config.EnvironmentName + " Portal2Client: EXTRACTING");

            // Extraction must finish before CreateSite so the application points at populated
            // files.
            await TakeAndExtractPackage(config, PackageType.Portal2Client, path);
            CreateSite(config, clientName, path, appPoolName);

            logger.LogInfo(config.EnvironmentName + " Portal2Client: INSTALLED");
            return new SimpleWebAppInstallationResult(clientName, config.SelectedSite.ComposeAppUrl(clientName), PackageType);
        }

        /// <summary>
        /// Accepts any major of 6 or above but only minors 11 and 12, e.g. (6,12) and (7,11) pass
        /// while (6,13) and (7,0) fail.
        /// </summary>
        public override bool ValidForVersion(int major, int minor)
        {
            return major >= 6 && minor >= 11 && minor < 13;
        }
    }
}
