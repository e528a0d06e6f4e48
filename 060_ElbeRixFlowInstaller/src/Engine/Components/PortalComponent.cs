/*
 * Installs, configures, re-applies configuration to, checks before upgrade and uninstalls the
 * Portal web application on an IIS site. Install and Uninstall run the shared base-class helpers
 * on a worker thread. Configure runs with the installation results of the other components: it
 * needs the Portal and Server entries and uses the Storage entry if there is one. It writes
 * server, storage, data-path, authenticator and SSO values into the Portal's appSettings, then
 * points every client endpoint address at the server. ApplyConfiguration repeats the endpoint
 * rewrite from extracted settings. PreUpgradeValidation refuses upgrades when the portal data path
 * lies under the data storage folder or the application folder.
 */
using Microsoft.Web.Administration;
using ElbeRix.Flow.Installer.Engine.Components.Configurations;
using ElbeRix.Flow.Installer.Engine.Components.InstallationResults;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Configuration;
using ElbeRix.Framework.Diagnostic.Log;
using IWebConfiguration = ElbeRix.Flow.Installer.Engine.Components.Configurations.IConfiguration;

namespace ElbeRix.Flow.Installer.Engine.Components
{
    /// <summary>
    /// Portal installer component; its IComponentHandler members describe it and its
    /// HttpsConfigurableWebAppComponent base supplies the IIS, web.config and logging helpers.
    /// </summary>
    public class PortalComponent : HttpsConfigurableWebAppComponent, IComponentHandler
    {
        public PortalComponent(INcLogger ncLogger, IInstallTools installTools, IWebConfigurationManager webConfiguration) : base(ncLogger, installTools, webConfiguration)
        {
        }

        public int Priority => 5;
        public string Name => "portal";
        public string DisplayName => "Portal";
        public override string FolderName => "Portal";
        public bool Required => false;
        public bool Inline => false;
        public bool HasAppPool => true;
        /// <summary>
        /// Always false here, because Dependencies returns an empty sequence.
        /// </summary>
        public bool isDisabled => Dependencies().Any();
        public override PackageType PackageType => PackageType.Portal;
        /// <summary>
        /// The appSettings key that holds the portal data folder; Configure writes it and
        /// PreUpgradeValidation reads it.
        /// </summary>
        public const string PORTAL_DATA_PATH = "PortalDataPath";

        /// <summary>
        /// Convenience constructor that wires the default install tools and web.config manager to
        /// the given logger.
        /// </summary>
        public PortalComponent(INcLogger logger) : this(logger, new InstallToolsWrappers(logger), new DotNetWebConfigurationManager())
        {

        }

        public Task<IInstallationResult> Install(IServerManager serverManager, InstallConfig config, Action<(ApplicationPool, Version)> bitConfigurator)
        {
            // The shared install helper runs on the thread pool; "Portal" is the label it receives
            // next to the folder name and package type.
            return Task.Run(() => InstallWebApp(serverManager, config, "Portal", PackageType, FolderName, logger, bitConfigurator));
        }

        public Task<bool> Configure(IServerManager serverManager, InstallConfig config, Dictionary<PackageType, IInstallationResult> installationResults)
        {
            return Task.Run(() =>
            {
                logger.LogInfo($"{config.EnvironmentName} {FolderName}: CONFIGURING");

                // The dictionary indexer throws KeyNotFoundException if the Portal or Server
                // result is missing, so both components must be installed first.
                var portalAppName = installationResults[PackageType.Portal].AppName;
                var success = SetDirectorySecurity(serverManager, config, "Authenticator", logger, portalAppName);

                var serverResult = (ServerInstallationResult) installationResults[PackageType.Server];
                // Storage is optional: with no Storage entry this is null, and the storage setting
                // below becomes an empty string.
                var storageResult = installationResults.TryGetValue(PackageType.Storage, out var storageV) ? ((Engine.Components.InstallationResults.SimpleWebAppInstallationResult)storageV) : null;
                var flowServerAddress = serverResult.ComponentUrl;

                var site = config.SelectedSite;
                // Opens the web.config of the application at "/" + the Portal app name under the
                // selected site.
                var portalConfiguration = site.OpenWebConfiguration("/" + portalAppName);

                // The storage key is overwritten only if the shipped web.config already defines
                // it; it is never added.
                if (portalConfiguration.AppSettings.Settings.AllKeys.Contains("Elberix.Flow.Storage.Services"))
                {
                    portalConfiguration.AppSettings.Settings["Elberix.Flow.Storage.Services"].Value = storageResult?.ComponentUrl ?? string.Empty;
                }
                // flowServerAddress and ssoCommonSecret are written without a presence check, so
                // the Portal's web.config must already contain both keys.
                portalConfiguration.AppSettings.Settings["flowServerAddress"].Value = flowServerAddress;
                if (portalConfiguration.AppSettings.Settings.AllKeys.Contains(PORTAL_DATA_PATH))
                {
                    // For example, a server StoragePath of "C:\Flow\Prod" gives
                    // "C:\Flow\Prod/Portal".
                    portalConfiguration.AppSettings.Settings[PORTAL_DATA_PATH].Value = GetPortalStoragePath(serverResult);
                }
                if (portalConfiguration.AppSettings.Settings.AllKeys.Contains("flowWebAuthenticator"))
                {
                    // The authenticator URL is derived from the portal's name, e.g. "Prod.Portal"
                    // becomes "Prod.Authenticator". enableSSO is "true" only when an Authenticator
                    // result is present, and it is assumed to exist whenever flowWebAuthenticator
                    // does.
                    portalConfiguration.AppSettings.Settings["flowWebAuthenticator"].Value = site.ComposeAppUrl(portalAppName.Replace(".Portal", ".Authenticator"));
                    portalConfiguration.AppSettings.Settings["enableSSO"].Value = installationResults.Keys.Contains(PackageType.Authenticator) ? "true" : "false";
                }
                portalConfiguration.AppSettings.Settings["ssoCommonSecret"].Value = serverResult.SsoCommonSecret;
                // Copies enableAADA and AADAClientId from extractedConfiguration, a base-class
                // field, into the Portal appSettings.
                ApplyConfigVariable("enableAADA", portalConfiguration.AppSettings.Settings, extractedConfiguration, true);
                ApplyConfigVariable("AADAClientId", portalConfiguration.AppSettings.Settings, extractedConfiguration, true);
                // The appSettings changes are saved before the endpoint rewrite, which goes
                // through webConfigurationManager using GetWebConfigAppPath rather than through
                // this configuration object.
                portalConfiguration.Save();
                SetEndPointServerUrl(flowServerAddress);

                logger.LogInfo($"{config.EnvironmentName} {FolderName}: CONFIGURED");

                return !success;
            });
        }

        /// <summary>
        /// Rebuilds a result for an existing Portal application from its IIS path; for example
        /// "/Prod.Portal" gives the app name "Prod.Portal" and a URL composed by the site.
        /// </summary>
        public IInstallationResult RecreateInstallationResult(ISite site, string applicationPath)
        {
            var settings = site.GetSettings(applicationPath);
            var appName = applicationPath.TrimStart('/');
            var url = site.ComposeAppUrl(appName);


            return new Engine.Components.InstallationResults.SimpleWebAppInstallationResult(appName, url, PackageType.Portal);
        }

        /// <summary>
        /// Keeps the service part of each client endpoint address and puts serverUrl in front of
        /// it. For example, with serverUrl "S/" and address "X/PortalAPI/a.svc", the new address is
        /// "S/PortalAPI/a.svc".
        /// </summary>
        private void SetEndPointServerUrl(string serverUrl)
        {
            // Get the client endpoint addresses from the web.config file
            Dictionary<string, string> endPointAddresses = webConfigurationManager.GetClientEndpointsAddresses(GetWebConfigAppPath());

            // Create a new Dictionary that maps the client endpoint addresses to the new base URL
            Dictionary<string, string> newAddresses = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in endPointAddresses)
            {
                string endpointName = pair.Key;
                string endpointAddress = pair.Value;

                // Check if the address contains either "PortalAPI" or "WorkflowDataSourceAPI"
                int Index = endpointAddress.IndexOf("/PortalAPI/", StringComparison.InvariantCultureIgnoreCase);
                if (Index == -1)
                {
                    Index = endpointAddress.IndexOf("/WorkflowDataSourceAPI/", StringComparison.InvariantCultureIgnoreCase);
                }
                // The kept path starts with the marker's leading slash, which is why serverUrl has
                // its trailing slashes trimmed first: "S/" becomes "S" and the result is
                // "S/PortalAPI/a.svc".
                string endpointPath = endpointAddress.Substring(Index);
                newAddresses.Add(endpointName, serverUrl.TrimEnd('/') + endpointPath);
            }
            // All rewritten addresses are written back in one call, keyed by the same endpoint
            // names.
            webConfigurationManager.SetClientEndpointAddresses(GetWebConfigAppPath(), newAddresses);
        }

        private string GetPortalStoragePath(ServerInstallationResult serverInstallationResult)
        {
            // Joins the server's storage path and "Portal" with a forward slash.
            return $"{serverInstallationResult.StoragePath}/{FolderName}";
        }

        public Task Uninstall(IServerManager serverManager, UninstallConfig uninstallConfig)
        {
            return Task.Run(() =>
            {
                return UninstallWebApp(serverManager, uninstallConfig, "Portal", logger);
            });
        }

        /// <summary>
        /// The Portal needs only IIS and ASP.NET; the sequence is produced lazily, each time it is
        /// enumerated.
        /// </summary>
        public IEnumerable<Prerequisite> GetPrerequisites()
        {
            yield return new IisPrerequisite();
            yield return new AspNetPrerequisite();
        }

        public IEnumerable<Type> Dependencies() => Enumerable.Empty<Type>();

        /// <summary>
        /// Runs the base configuration first, then rewrites the endpoints from the extracted
        /// flowServerAddress. The configuration fetched before that rewrite is saved last.
        /// </summary>
        public override void ApplyConfiguration(string environmentName, ISite site, Dictionary<PackageType, IInstallationResult> installationResults)
        {
            base.ApplyConfiguration(environmentName, site, installationResults);

            var portalWebConfig = webConfigurationManager.GetConfiguration(environmentName, site);

            SetEndPointServerUrl(extractedConfiguration["flowServerAddress"]);
            portalWebConfig.Save();

            logger.LogInfo($"{environmentName} {FolderName}: ApplyConfiguration End");
        }

        /// <summary>
        /// Returns false and fills upgradeResult when the portal data path is missing or lies under
        /// the data folder or the application folder; messages are appended, so earlier text is
        /// kept.
        /// </summary>
        public override bool PreUpgradeValidation(UpgradeResult upgradeResult, UpgradeConfig config, ISite site)
        {
            var appName = AppComponent.GetAppVirtualPath(config.InstanceConfig.InstanceName, FolderName);
            var webConfig = site.WebConfiguration(appName);
            if (webConfig.TryGetValue(PORTAL_DATA_PATH, out var currentPortalPath))
            {
                // For example, a StoragePath of "D:\Flow" is compared as "D:\Flow\data", using
                // FileIOHelper.Nr2StartsWithNr1 as the other check is.
                var dataStoragePath = config.StoragePath + @"\data";
                var portalPath = config.AppPath;
                var isInCurrentDatastoragePath = FileIOHelper.Nr2StartsWithNr1(dataStoragePath, currentPortalPath);
                var isInCurrentPortalPath = FileIOHelper.Nr2StartsWithNr1(portalPath, currentPortalPath);

                if (isInCurrentDatastoragePath || isInCurrentPortalPath)
                {
                    // When both checks match, only the application-folder message is used.
                    if (isInCurrentPortalPath)
                    {
                        upgradeResult.ValidationMessage += "Currently you have your portal datapath beneath the component folder for portal";
                    }
                    else
                    {
                        upgradeResult.ValidationMessage += "Currently you have your portal datapath beneath the data storage path for your Flow installation";
                    }

                    upgradeResult.ValidationError = true;
                    // The common suffix completes whichever sentence was chosen above.
                    upgradeResult.ValidationMessage += ", this is not allowed during an upgrade.\nTo fix this, look at the following link: https://help.docs.example/installation-and-upgrade/faq/moving-sqlite-portal-database \nUse ctrl + c with the textbox active to copy the contents";
                }
            }
            else
            {
                // A web.config with no PortalDataPath key also blocks the upgrade.
                upgradeResult.ValidationError = true;
                upgradeResult.ValidationMessage += $"No portal data path found";
            }

            // Also returns false if ValidationError was already true before this method ran.
            return !upgradeResult.ValidationError;
        }
    }

   
}
