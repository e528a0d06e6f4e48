/*
 * Installs, secures, uninstalls and rebuilds results for IIS web applications on behalf of
 * component subclasses. InstallWebApp runs the install sequence: it creates an application pool,
 * extracts the component's package under ApplicationPath/EnvironmentName/folderName, and registers
 * the application under the selected site with that pool. It then hands the pool and package
 * version to an optional callback and returns a result carrying the app name and URL. Each step is
 * a virtual method, so a subclass can replace one step without rewriting the sequence.
 * SetDirectorySecurity is a separate step, called later, that grants the pool's user Modify rights
 * on the application folder.
 */
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Components.Configurations;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Framework.Diagnostic.Log;
using System;
using System.IO;
using System.Security.AccessControl;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Installer.Engine.Components
{
    /// <summary>
    /// Base class for simple web application components
    /// </summary>
    public abstract class SimpleWebAppComponent : AppComponent
    {
        public SimpleWebAppComponent(INcLogger logger, IInstallTools installTools, IWebConfigurationManager webConfiguration) : base(logger, installTools, webConfiguration)
        {
        }

        /// <summary>
        /// Template method for installing web applications
        /// </summary>
        protected async Task<IInstallationResult> InstallWebApp(IServerManager serverManager,
                                       InstallConfig config,
                                       string name,
                                       PackageType packageType,
                                       string folderName,
                                       INcLogger logger,
                                       Action<(Microsoft.Web.Administration.ApplicationPool, Version)> bitConfigurator = null)
        {
            logger.LogInfo(config.EnvironmentName + " " + name + ": INSTALLING");

            string fullClientName = GetIisAppName(config.EnvironmentName, name);
            // The pool is named from the site name plus the IIS app name, so the same component in
            // two sites or environments gets distinct pools; the name actually returned by the
            // server manager is what the later steps use.
            string appPoolName = AddApplicationPool(serverManager, config.SelectedSite.Name() + "." + fullClientName);

            // Apps are laid out per environment, e.g. ApplicationPath "C:\Apps", environment
            // "Test", folder "Storage" gives "C:\Apps\Test\Storage".
            var new_app_path = Path.Combine(config.ApplicationPath, config.EnvironmentName, folderName);

            logger.LogDebug(config.EnvironmentName + " " + name + ": EXTRACTING");
            // Extraction is awaited before CreateSite so the IIS application is only registered
            // once its physical folder has been filled.
            await TakeAndExtractPackage(config, packageType, new_app_path);
            CreateSite(config, fullClientName, new_app_path, appPoolName);

            logger.LogInfo(config.EnvironmentName + " " + name + ": INSTALLED");
            // The callback runs only after the site exists; it receives the pool looked up again
            // by name plus the installed package's version, and is skipped when null.
            bitConfigurator?.Invoke((serverManager.GetAppPool(appPoolName), config.Packages[packageType].Version));

            return new InstallationResults.SimpleWebAppInstallationResult(fullClientName, config.SelectedSite.ComposeAppUrl(fullClientName), packageType);
        }

        /// <summary>
        /// Adds application pool to server manager
        /// </summary>
        public virtual string AddApplicationPool(IServerManager serverManager, string siteName)
        {
            return serverManager.AddApplicationPool(siteName);
        }

        /// <summary>
        /// Downloads and extracts package to application folder
        /// </summary>
        public virtual async Task TakeAndExtractPackage(InstallConfig config, PackageType packageType, string path)
        {
            await config.Packages[packageType].DownloadAndExtract(path);
        }

        /// <summary>
        /// Creates site in IIS
        /// </summary>
        public virtual void CreateSite(InstallConfig config, string clientName, string path, string appPoolName)
        {
            config.SelectedSite.CreateSite("/" + clientName, path, appPoolName);
        }

        /// <summary>
        /// Sets files rights to site's user in IIS
        /// </summary>
        public virtual bool SetDirectorySecurity(IServerManager serverManager, InstallConfig config, string name, INcLogger logger, string appName)
        {
            var appPath = config.SelectedSite.PhysicalPath("/" + appName);
            // The user is resolved from the pool the site currently assigns to the app, not from a
            // pool name passed in, so this works on an app installed earlier.
            var appPoolUsername = serverManager.GetAppNameUser(config.SelectedSite.ApplicationPoolName("/" + appName));

            // Anonymous authentication is set before the ACL attempt, so it is applied even when
            // granting rights fails.
            serverManager.SetAnonymousAuthentication(config.SelectedSite.Name(), appName);
            bool error = false;
            try
            {
                logger.LogDebug(config.EnvironmentName + " " + name + ": AddDirectorySecurity " + appPath);
                InstallTools.AddDirectorySecurity(appPath, appPoolUsername, FileSystemRights.Modify, AccessControlType.Allow);
            }
            catch (Exception)
            {
                error = true;
                logger.LogError(config.EnvironmentName + " " + name + ": AddDirectorySecutity FAILED");
            }
            // The flag is inverted relative to success: true means the ACL step threw, which
            // callers must negate.
            return error;
        }

        /// <summary>
        /// Template method for uninstalling web applications
        /// </summary>
        public async Task UninstallWebApp(IServerManager serverManager, UninstallConfig uninstallConfig, string name, INcLogger logger)
        {
            // The app path is rebuilt from the base name, e.g. AppBaseName "Flow" and name
            // "Storage" give "/Flow.Storage"; a missing app makes uninstall a silent no-op.
            var appName = "/" + uninstallConfig.AppBaseName + "." + name;
            if (!uninstallConfig.Site.HasApplication(appName))
            {
                return;
            }
            await UnInstall(uninstallConfig, serverManager, appName, logger, name);
        }

        /// <summary>
        /// Recreates installation result from site and application path
        /// </summary>
        public IInstallationResult RecreateInstallationResult(ISite site, string applicationPath, string environmentName)
        {
            // The component name is derived from the existing application path, so a result can be
            // rebuilt for an installed app without rerunning the install.
            string name = GetComponentName(applicationPath);
            string componentUrl = site.ComposeAppUrl(name);
            
            return new InstallationResults.SimpleWebAppInstallationResult(name, componentUrl, this.PackageType);
        }

        /// <summary>
        /// Get Authenticator URL
        /// </summary>
        protected string GetWebAuthenticatorURL(InstallConfig config, string webClientAppName)
        {
            // Swaps the component's folder suffix for the Authenticator's, e.g. "Flow.Storage"
            // becomes "Flow.Authenticator", and builds that app's URL on the same site.
            return config.SelectedSite.ComposeAppUrl(webClientAppName.Replace("." + FolderName, ".Authenticator"));
        }
    }
}
