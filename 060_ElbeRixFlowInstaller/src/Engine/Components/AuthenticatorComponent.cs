/*
 * Installs the web authenticator as an IIS application beside the server, then points its
 * web.config at the server and gives it the server's SSO secret. Install and Uninstall hand the
 * work to the SimpleWebAppComponent helpers on a pool thread. Configure reads the installation
 * results of both the authenticator and the server, so it can only run after both are installed.
 * It needs IIS and ASP.NET and depends on no other component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Configuration;
using ElbeRix.Flow.Installer.Engine.Components.Configurations;
using ElbeRix.Flow.Installer.Engine.Components.InstallationResults;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Installer.Engine.Components
{
    /// <summary>
    /// The web authenticator (single sign-on for the web client): an IIS application beside the server that
    /// shares the server's SSO secret.
    /// </summary>
    public class AuthenticatorComponent : SimpleWebAppComponent, IComponentHandler
    {
        public AuthenticatorComponent(INcLogger logger, IInstallTools installTools, IWebConfigurationManager webConfiguration)
            : base(logger, installTools, webConfiguration)
        {
        }

        /// <summary>
        /// Builds the default wrappers for callers that only have a logger.
        /// </summary>
        public AuthenticatorComponent(INcLogger logger)
            : this(logger, new InstallToolsWrappers(logger), new DotNetWebConfigurationManager())
        {
        }

        public int Priority => 4;
        public string Name => "authenticator";
        public string DisplayName => "Authenticator";
        public override string FolderName => "Authenticator";
        public bool Required => false;
        public bool Inline => true;
        public bool HasAppPool => true;
        /// <summary>
        /// Dependencies is always empty, so this is always false.
        /// </summary>
        public bool isDisabled => Dependencies().Any();
        public override PackageType PackageType => PackageType.Authenticator;

        public Task<IInstallationResult> Install(IServerManager serverManager, InstallConfig config, Action<(Microsoft.Web.Administration.ApplicationPool, Version)> bitConfigurator)
        {
            // FolderName is passed both as the folder and as the name argument.
            return Task.Run(() => InstallWebApp(serverManager, config, FolderName, PackageType, FolderName, logger, bitConfigurator));
        }

        public Task<bool> Configure(IServerManager serverManager, InstallConfig config, Dictionary<PackageType, IInstallationResult> installationResults)
        {
            return Task.Run(() =>
            {
                logger.LogInfo(config.EnvironmentName + " " + FolderName + ": CONFIGURING");

                // The dictionary indexer throws KeyNotFoundException when the authenticator or the
                // server result is missing.
                var appName = installationResults[PackageType.Authenticator].AppName;
                // The directory-security result does not stop configuration: the settings below
                // are still written, and only the return value reports the failure.
                var error = SetDirectorySecurity(serverManager, config, FolderName, logger, appName);
                // Throws InvalidCastException if the server entry is any other result type.
                var server = (ServerInstallationResult)installationResults[PackageType.Server];

                // Opens the web.config from the folder the site maps "/" + appName to.
                var configuration = config.SelectedSite.OpenWebConfiguration("/" + appName);
                // The web.config must already contain both keys, since the Settings indexer gives
                // null for a key that is absent.
                configuration.AppSettings.Settings["flowServerAddress"].Value = server.ComponentUrl;
                configuration.AppSettings.Settings["ssoCommonSecret"].Value = server.SsoCommonSecret;
                configuration.Save();

                logger.LogInfo(config.EnvironmentName + " " + FolderName + ": CONFIGURED");
                // Returns false when directory security failed, even though the web.config was
                // saved.
                return !error;
            });
        }

        public Task Uninstall(IServerManager serverManager, UninstallConfig uninstallConfig)
        {
            return Task.Run(() => UninstallWebApp(serverManager, uninstallConfig, FolderName, logger));
        }

        public IEnumerable<Prerequisite> GetPrerequisites()
        {
            yield return new IisPrerequisite();
            yield return new AspNetPrerequisite();
        }

        public IEnumerable<Type> Dependencies() => Enumerable.Empty<Type>();
    }
}
