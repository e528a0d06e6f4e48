/*
 * Handles the older Portal 2 layout: a Portal2 backend and a Portal2Client frontend, each
 * installed under the instance directory as its own IIS application with its own app pool.
 * IsInstalled looks for those components in the folder above the site's application path.
 * GetConfiguration rebuilds a Portal2Configuration from the client's uris.json and the backend's
 * web.config. UnInstall removes both applications and pools and deletes their folders.
 * Portal2InstallationStrategy uses this class to read settings from an old install and remove it
 * after migrating.
 */
using ElbeRix.Flow.Installer.Domain;
using ElbeRix.Flow.Installer.Domain.Configuration;
using ElbeRix.Flow.Installer.Engine;
using ElbeRix.Flow.Installer.Engine.Components;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Helpers;
using ElbeRix.Flow.Installer.Services;
using Newtonsoft.Json;
using NuGet.Versioning;
using ElbeRix.Framework.WinForms.Wrappers;
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace ElbeRix.Flow.Installer.Factories
{
    public partial class Portal2612InstallationStrategy : IInstallationStrategy
    {
        private readonly IServerManager serverManager;
        private readonly IWebServerService webServerService;
        private readonly IApplicationFolderService applicationFolderService;
        private readonly IInstallTools installTools;
        private readonly IFileService fileService;

        private readonly InstanceConfig instanceConfig;
        private readonly InstallConfig installConfig;

        public Portal2612InstallationStrategy(
            IServerManager serverManager, 
            IWebServerService webServerService,
            IApplicationFolderService applicationFolderService,
            IInstallTools installTools,
            IFileService fileService,
            InstanceConfig instanceConfig,
            InstallConfig installConfig)
        {
            this.serverManager = serverManager ?? throw new ArgumentNullException(nameof(serverManager));
            this.webServerService = webServerService ?? throw new ArgumentNullException(nameof(webServerService));
            this.applicationFolderService = applicationFolderService ?? throw new ArgumentNullException(nameof(applicationFolderService));
            this.installTools = installTools ?? throw new ArgumentNullException(nameof(installTools));
            this.fileService = fileService ?? throw new ArgumentNullException(nameof(fileService));
            // instanceConfig and installConfig are stored without null checks, yet IsInstalled,
            // GetConfiguration and UnInstall dereference them.
            this.instanceConfig = instanceConfig;
            this.installConfig = installConfig;
        }

        public bool IsInstalled()
        {
            var siteName = this.instanceConfig.SiteName;
            var appPath = this.instanceConfig.ApplicationPath;
            var physicalPath = this.serverManager.Site(siteName).PhysicalPath(appPath);
            // Goes one level up from the application's physical folder, so the component scan sees
            // the whole server folder and not just the application.
            var serverPath = Path.Combine(physicalPath, "..");
            
            // Either component alone counts as installed, so a partially removed install still
            // reports true.
            return this.installTools.GetInstalledComponents(serverPath)
                .Any(c => c is Portal2Component || c is Portal2ClientComponent);
        }

        public ConfigurationBase GetConfiguration()
        {
            if (this.IsInstalled())
            {
                // Both files are found from instanceConfig.Directory and InstanceName, not from
                // the IIS path used by IsInstalled.
                var files = Path.Combine(instanceConfig.Directory,instanceConfig.InstanceName, "Portal2Client", "assets", "uris.json");
                var web = Path.Combine(instanceConfig.Directory,instanceConfig.InstanceName, "Portal2", "web.config"); 

                Portal2Settings settings;
                bool enableSso = false;
                using (var reader = fileService.StreamReader(files))
                {
                    settings = JsonConvert.DeserializeObject<Portal2Settings>(reader.ReadToEnd());
                }
                using (var reader = fileService.StreamReader(web))
                {
                    XmlDocument web_config = new XmlDocument();
                    web_config.Load(reader);
                    // Reads the value of the appSettings entry keyed enableSSO, wherever it stands.
                    // A missing entry or any value other than "True" or "False" (case-insensitive)
                    // leaves SSO disabled.
                    var appSettings = web_config.SelectSingleNode("/configuration/appSettings/add[@key='enableSSO']");
                    Boolean.TryParse(appSettings?.Attributes?["value"]?.Value, out enableSso);
                }

                // The port comes from the IIS site binding and the SSO secret from the installer
                // config; only the URIs and the enableSSO flag come from the files on disk.
                return new Portal2Configuration(settings, instanceConfig, webServerService.GetPortByWebsiteName(instanceConfig.SiteName), applicationFolderService, installConfig.SsoCommonSecret, enableSso);
            }
            
            return null;
        }

        public void UnInstall()
        {
            if(!IsInstalled()) return;
            // A fresh server manager from the factory is used and disposed here; it shadows the
            // injected field.
            using (var serverManager = InstallServicesFactory.GetService<IServerManager>())
            {
                var applicationName = instanceConfig.SiteName;
                var siteDirectory = instanceConfig.Directory;
                var instanceName = instanceConfig.InstanceName;

                var site = serverManager.Site(applicationName);

                var appToRemove = InstanceConfigExtensions.GetApplicationPath(instanceConfig, "Portal2");
                // The pool name is read before the application is removed, because afterwards the
                // site can no longer map the application to its pool.
                var poolToRemove = site.ApplicationPoolName(appToRemove);
                
                site.RemoveApplication(appToRemove);
                serverManager.RemoveAppPool(poolToRemove);
                
                appToRemove = InstanceConfigExtensions.GetApplicationPath(instanceConfig, "Portal2Client");
                poolToRemove = site.ApplicationPoolName(appToRemove);
                
                site.RemoveApplication(appToRemove);
                serverManager.RemoveAppPool(poolToRemove);
                
                // IIS changes are committed before the folders are deleted, so the applications
                // are gone before their files are.
                serverManager.CommitChanges(new MessageBoxWrapper());
                fileService.DeleteDirectory(Path.Combine(siteDirectory, instanceName, "Portal2"));
                fileService.DeleteDirectory(Path.Combine(siteDirectory, instanceName, "Portal2Client"));
            }
        }
    }
}
