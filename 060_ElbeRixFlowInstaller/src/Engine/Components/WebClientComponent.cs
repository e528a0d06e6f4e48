/*
 * Handles the Web Client web app and relies on SimpleWebAppComponent for the shared install,
 * uninstall and directory-rights helpers. Install and Uninstall delegate to those helpers under
 * the name WebClient. Configure runs once the web client and server results exist. It edits the
 * app's web.config appSettings to point at the server URL and the web authenticator, turns SSO on
 * when an Authenticator result is present, and applies enableAADA and AADAClientId from this
 * class's configuration dictionary.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Configuration;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Engine.Components.Configurations;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic.Log;
using IInstallTools = ElbeRix.Flow.Installer.Engine.IInstallTools;

namespace ElbeRix.Flow.Installer.Engine.Components
{
    public class WebClientComponent : SimpleWebAppComponent, IComponentHandler
    {
        /// <summary>
        /// Source values that ApplyConfigVariable uses for enableAADA and AADAClientId.
        /// </summary>
        private readonly Dictionary<string, string> configuration = new Dictionary<string, string>();

        public WebClientComponent(INcLogger logger, IInstallTools installTools, IWebConfigurationManager webConfiguration)
            : base(logger, installTools, webConfiguration)
        {
        }

        /// <summary>
        /// Uses the default install tools and the default web configuration manager.
        /// </summary>
        public WebClientComponent(INcLogger logger)
            : this(logger, new InstallToolsWrappers(logger), new DotNetWebConfigurationManager())
        {
        }

        public int Priority => 3;
        public string Name => "web client";
        public string DisplayName => "Web Client";
        public override string FolderName => "WebClient";
        public bool Required => false;
        public bool Inline => false;
        public bool HasAppPool => true;
        public bool isDisabled => this.Dependencies().Any();
        public override PackageType PackageType => PackageType.WebClient;

        //## HandlerInstall
        public Task<IInstallationResult> Install(IServerManager serverManager, InstallConfig config, Action<(Microsoft.Web.Administration.ApplicationPool, Version)> bitConfigurator)
        {
            return Task.Run<IInstallationResult>(() =>
            {
                return InstallWebApp(serverManager, config, "WebClient", this.PackageType, this.FolderName, this.logger, bitConfigurator);
            });
        }

        //## HandlerConfigure
        public Task<bool> Configure(IServerManager serverManager, InstallConfig config, Dictionary<PackageType, IInstallationResult> installationResults)
        {
            return Task.Run<bool>(() =>
            {
                this.logger.LogInfo(config.EnvironmentName + " " + FolderName + ": CONFIGURING");

                string appName = installationResults[PackageType.WebClient].AppName;
                // The rights result is stored rather than returned at once, so configuration still
                // runs; Configure then returns false if the result was true.
                bool dirRightsError = SetDirectorySecurity(serverManager, config, "Authenticator", logger, appName);
                string serverComponentUrl = installationResults[PackageType.Server].ComponentUrl;

                var site = config.SelectedSite;

                var conf = site.OpenWebConfiguration($"/{appName}");
                // The indexer gives null for a missing key, so these lines throw when the app's
                // web.config lacks the setting.
                conf.AppSettings.Settings["flowServerAddress"].Value = serverComponentUrl;
                conf.AppSettings.Settings["flowWebAuthenticator"].Value = this.GetWebAuthenticatorURL(config, appName);
                // SSO is on only if the Authenticator package has a result in this run; for
                // example, results for WebClient and Server alone give false.
                conf.AppSettings.Settings["enableSSO"].Value = installationResults.Keys.Contains(PackageType.Authenticator) ? "true" : "false";
                this.ApplyConfigVariable("enableAADA", conf.AppSettings.Settings, this.configuration, true);
                this.ApplyConfigVariable("AADAClientId", conf.AppSettings.Settings, this.configuration, true);
                // Modified mode writes back only the settings that were changed.
                conf.Save(ConfigurationSaveMode.Modified);

                logger.LogInfo(config.EnvironmentName + " " + FolderName + ": CONFIGURED");

                return !dirRightsError;
            });
        }

        public Task Uninstall(IServerManager serverManager, UninstallConfig uninstallConfig)
        {
            return Task.Run(() =>
            {
                return UninstallWebApp(serverManager, uninstallConfig, "WebClient", this.logger);
            });
        }

        public IEnumerable<Prerequisite> GetPrerequisites()
        {
            // Web Client needs IIS and ASP.NET present before it installs.
            yield return new IisPrerequisite();
            yield return new AspNetPrerequisite();
        }

        public IEnumerable<Type> Dependencies()
        {
            return Enumerable.Empty<Type>();
        }
    }
}
