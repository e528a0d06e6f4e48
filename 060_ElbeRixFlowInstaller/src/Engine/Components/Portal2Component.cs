/*
 * Installs Portal 2 as an IIS web application with its own application pool, fills in its
 * web.config app settings after installation, and checks before an upgrade that its data path is
 * somewhere an upgrade will not touch. Configure reads the server result, and optionally the
 * authenticator result, from installationResults, edits the settings in memory and saves them
 * once. PreUpgradeValidation reads the existing PortalDataPath setting from the running site and
 * appends any problem to the shared UpgradeResult.
 */
using Microsoft.Web.Administration;
using ElbeRix.Flow.Installer.Engine.Components.Configurations;
using ElbeRix.Flow.Installer.Engine.Components.InstallationResults;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Helpers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Helpers;
using ElbeRix.Framework.Diagnostic.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Configuration;

namespace ElbeRix.Flow.Installer.Engine.Components
{
    public class Portal2Component : HttpsConfigurableWebAppComponent, IComponentHandler
    {
        /// <summary>
        /// Name of the app setting that holds the portal data folder; written in Configure and read
        /// back in PreUpgradeValidation.
        /// </summary>
        public const string PORTAL_DATA_PATH = "PortalDataPath";

        public int Priority => 7;
        public string Name { get { return "portal2"; } }
        public string DisplayName { get { return "Portal 2"; } }
        public override string FolderName { get { return "Portal2"; } }
        public bool Required { get { return false; } }
        public bool Inline { get { return false; } }
        public bool HasAppPool { get { return true; } }

        /// <summary>
        /// Dependencies is empty here, so this is always false.
        /// </summary>
        public bool isDisabled => Dependencies().Any();

        public override PackageType PackageType { get { return PackageType.Portal2; } }

        public Portal2Component(INcLogger logger, IInstallTools installTools, IWebConfigurationManager webConfiguration) : base(logger, installTools, webConfiguration)
        {
        }

        public Portal2Component(INcLogger logger) : this(logger, new InstallToolsWrappers(logger), new DotNetWebConfigurationManager())
        {
        }

        public Task<IInstallationResult> Install(IServerManager serverManager, InstallConfig config, Action<(ApplicationPool, Version)> bitConfigurator)
        {
            return Task.Run(() =>
            {
                return InstallWebApp(serverManager, config, "Portal2", PackageType, FolderName, logger, bitConfigurator);
            });
        }

        public Task<bool> Configure(IServerManager serverManager, InstallConfig config, Dictionary<PackageType, IInstallationResult> installationResults)
        {
            return Task.Run(() =>
            {
                logger.LogInfo(config.EnvironmentName + " " + FolderName + ": CONFIGURING");

                var iisAppName = installationResults[PackageType.Portal2].AppName;

                // The returned flag inverts into Configure's result: true from
                // SetDirectorySecurity makes Configure report false.
                var replicateFrom = SetDirectorySecurity(serverManager, config, "Authenticator", logger, iisAppName);

                var serverInstallationResult = (ServerInstallationResult)installationResults[PackageType.Server];
                var flowServerAddress = serverInstallationResult.ComponentUrl;

                var site = config.SelectedSite;

                var configuration = site.OpenWebConfiguration("/" + iisAppName);
                // flowServerAddress, enableSSO and ssoCommonSecret are assigned without a presence
                // check, so the web.config must already define them or the null setting throws.
                configuration.AppSettings.Settings["flowServerAddress"].Value = flowServerAddress;
                if (configuration.AppSettings.Settings.AllKeys.Contains(PORTAL_DATA_PATH))
                {
                    // Points the data folder at the server's storage path plus this folder, e.g.
                    // StoragePath "D:\Storage" gives "D:\Storage\Portal2".
                    configuration.AppSettings.Settings[PORTAL_DATA_PATH].Value = GetPortalStoragePath(serverInstallationResult);
                }
                if (configuration.AppSettings.Settings.AllKeys.Contains("flowWebAuthenticator"))
                {
                    // The authenticator URL is derived from this app's name, e.g. "Env.Portal2"
                    // becomes "Env.Authenticator", whether or not an authenticator was installed;
                    // enableSSO records which case applies.
                    configuration.AppSettings.Settings["flowWebAuthenticator"].Value = site.ComposeAppUrl(iisAppName.Replace(".Portal2", ".Authenticator"));
                    configuration.AppSettings.Settings["enableSSO"].Value = installationResults.Keys.Contains(PackageType.Authenticator) ? "true" : "false";
                }
                configuration.AppSettings.Settings["ssoCommonSecret"].Value = serverInstallationResult.SsoCommonSecret;
                // Both values come from the inherited extractedConfiguration.
                ApplyConfigVariable("enableAADA", configuration.AppSettings.Settings, extractedConfiguration, true);
                ApplyConfigVariable("AADAClientId", configuration.AppSettings.Settings, extractedConfiguration, true);

                // Nothing reaches the file until this single save.
                configuration.Save();

                logger.LogInfo(config.EnvironmentName + " " + FolderName + ": CONFIGURED");
                return !replicateFrom;
            });
        }

        public Task Uninstall(IServerManager serverManager, UninstallConfig uninstallConfig)
        {
            return Task.Run(async () =>
            {
                await UninstallWebApp(serverManager, uninstallConfig, "Portal2", logger);
                return;
            });
        }

        public IEnumerable<Prerequisite> GetPrerequisites()
        {
            yield return new IisPrerequisite();
            yield return new AspNetPrerequisite();
        }

        public IEnumerable<Type> Dependencies()
        {
            return Enumerable.Empty<Type>();
        }

        public override bool PreUpgradeValidation(UpgradeResult upgradeResult, UpgradeConfig config, ISite site)
        {
            var virtualAppPath = AppComponent.GetAppVirtualPath(config.InstanceConfig.InstanceName, FolderName);
            // A missing PortalDataPath setting fails validation outright in the else branch.
            if (site.WebConfiguration(virtualAppPath).TryGetValue(PORTAL_DATA_PATH, out var portalDataPath))
            {
                var portalPath = config.AppPath;

                // Both checks run against portalDataPath, once with the storage path plus "\data"
                // and once with the installed app path.
                var dataStorageError = FileIOHelper.Nr2StartsWithNr1(config.StoragePath + "\\data", portalDataPath);
                var appError = FileIOHelper.Nr2StartsWithNr1(portalPath, portalDataPath);

                // Non-short-circuit | keeps both results; when both are true only the
                // component-folder message is added.
                if (appError | dataStorageError)
                {
                    if (appError)
                        upgradeResult.ValidationMessage += "You have your portal data path beneath the component folder for portal";
                    else
                        upgradeResult.ValidationMessage += "You have your portal data path beneath the data storage path for your Flow installation";

                    upgradeResult.ValidationError = true;
                    // Messages are appended with +=, so text from earlier checks on the same
                    // UpgradeResult is kept.
                    upgradeResult.ValidationMessage += ", this is not allowed during an upgrade.\nFollow the link for further information: https://docs.example/installation-and-upgrade/faq/moving-sqlite-portal-database";
                }
            }
            else
            {
                upgradeResult.ValidationError = true;
                upgradeResult.ValidationMessage += "No portal data path found";
            }
            // Because ValidationError is never reset here, an error set by an earlier check also
            // makes this return false.
            return !upgradeResult.ValidationError;
        }

        private string GetPortalStoragePath(ServerInstallationResult serverInstallationResult)
        {
            return serverInstallationResult.StoragePath + "\\" + FolderName;
        }

        public override bool ValidForVersion(int major, int minor)
        {
            // Stricter than the client's rule: major must be exactly 6, with minor 11 or 12.
            return major == 6 && minor >= 11 && minor < 13;
        }
    }
}
