/*
 * Installs, upgrades, configures and removes the current Portal 2, made of three packages: a
 * frontend, a Web API backend and a session service. Install downloads the three packages in
 * parallel and picks a configuration from the older Portal2612 layout, the current install or
 * fresh defaults. It backs up an existing install, installs each package and records the new
 * version in instanceConfig and the registry. On failure it restores the backup, and it always
 * deletes the backup and the temporary folder. Installed state is judged only by
 * instanceConfig.Portal2Version, and the backupResult field carries the backup from the try block
 * to the catch and finally blocks.
 */
using ElbeRix.Flow.Installer.Domain;
using ElbeRix.Flow.Installer.Domain.Configuration;
using ElbeRix.Flow.Installer.Engine;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Helpers;
using NuGet.Versioning;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.WinForms.Wrappers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Installer.Services;
using Newtonsoft.Json;

namespace ElbeRix.Flow.Installer.Factories
{
    public class Portal2InstallationStrategy : IInstallationStrategy
    {
        private readonly IWebServerService webServerService;
        private readonly IPackageInstallationService portal2PackageInstallationService;
        private readonly IBackupService backupService;
        private readonly IInstallationStrategy portal2612InstallationStrategy;
        private readonly IApplicationFolderService applicationFolderService;
        private readonly INcLogger logger;
        private readonly IPackageService packageService;
        private readonly IServerManager serverManager;
        private readonly InstanceConfig instanceConfig;
        private readonly InstallConfig installConfig;
        
        /// <summary>
        /// Set only when Install backs up an existing installation; null means nothing to restore
        /// or delete.
        /// </summary>
        private BackupResult backupResult;
        
        public Portal2InstallationStrategy(
            IServerManager serverManager,
            IWebServerService webServerService, 
            IPackageInstallationService portal2PackageInstallationService,
            IBackupService backupService,
            IInstallationStrategy portal2612InstallationStrategy,
            IApplicationFolderService applicationFolderService, 
            IPackageService packageService, 
            InstanceConfig instanceConfig,
            InstallConfig installConfig)
        {
            this.serverManager = serverManager;
            this.instanceConfig = instanceConfig;
            this.packageService = packageService;
            this.webServerService = webServerService ?? throw new ArgumentNullException(nameof(webServerService));
            this.portal2PackageInstallationService = portal2PackageInstallationService ??
                                                     throw new ArgumentNullException(nameof(portal2PackageInstallationService));
            this.backupService = backupService ?? throw new ArgumentNullException(nameof(backupService));
            this.portal2612InstallationStrategy = portal2612InstallationStrategy ?? throw new ArgumentNullException(nameof(portal2612InstallationStrategy));
            this.applicationFolderService = applicationFolderService ?? throw new ArgumentNullException(nameof(applicationFolderService));
            // The logger comes from the service factory, not the constructor, so it must be
            // registered there before this class is built.
            this.logger = InstallServicesFactory.GetService<INcLogger>();
            this.installConfig = installConfig;
        }
        
        public bool HasNewerVersion(Version currentVersion = null)
        {
            // When the current Portal 2 is absent, an older Portal2612 install counts as needing
            // an upgrade, and no version is compared.
            if(!IsInstalled()) return portal2612InstallationStrategy.IsInstalled();
            if (currentVersion == null)
            {
                currentVersion = instanceConfig.Portal2Version;
            }
            var latestVersion = packageService.GetLatestVersion(PackageType.Portal2Frontend);
            // A result of -1 means the installed version is older than the newest frontend
            // package; only the frontend package is checked, not the backend or session service.
            return VersionHelpers.CompareToBuild(currentVersion, latestVersion.Version) == -1;
        }

        public bool IsInstalled()
        {
            if (instanceConfig.Portal2Version == null) return false;
            
            return instanceConfig.Portal2Version != Version.Parse("0.0.0.0");
        }

        public ConfigurationBase GetConfiguration()
        {
            // Versions whose major number is below 2020 use a different layout, so no
            // configuration is read; for example, 2019.4.0.0 returns null.
            if(!IsInstalled() || instanceConfig.Portal2Version.Major < 2020) return null;
            
            // This local folder service, built from instanceConfig, only locates the settings
            // files; the injected field is still what goes into the configuration below.
            var applicationFolderService =
                new Portal2ApplicationFolderService(this.instanceConfig);
            
            var settingsPath =
                Path.Combine(
                    Path.Combine(applicationFolderService.InstallationFolder, "Services",
                        "Elberix.Flow.Client.Portal2", "assets"),
                    "settings.json");
            var apiSettingsPath = Path.Combine(Path.Combine(applicationFolderService.InstallationFolder, "Services",
                    "Elberix.Flow.Client.Portal2.Web.Api"),
                "appsettings.json");
            
            // Falls back to uris.json when settings.json is missing.
            if (!File.Exists(settingsPath))
            {
                settingsPath =
                    Path.Combine(
                        Path.Combine(applicationFolderService.InstallationFolder, "Services",
                            "Elberix.Flow.Client.Portal2", "assets"),
                        "uris.json");
            }
            
            Portal2Settings settings;
            using (var reader = new StreamReader(settingsPath))
            {
                settings = JsonConvert.DeserializeObject<Portal2Settings>(reader.ReadToEnd());
            }

            Portal2ApiSettings apiSettings;
            using (var reader = new StreamReader(apiSettingsPath))
            {
                apiSettings = JsonConvert.DeserializeObject<Portal2ApiSettings>(reader.ReadToEnd());
            }

            // Unlike the older strategy, the SSO flag comes from the backend's appsettings.json,
            // not from web.config.
            return new Portal2Configuration(settings, instanceConfig, webServerService.GetPortByWebsiteName(instanceConfig.SiteName), this.applicationFolderService, installConfig.SsoCommonSecret, apiSettings.EnableSso);
        }

        public async Task Install(string flowServerUrl, string externalUrl, Dictionary<PackageType, IPackageWrapper> packages, bool enableSso = false)
        {
            logger.LogInfo("Beginning Portal 2 installation.");
            var flowVersion = this.instanceConfig.Version;
            var serverSiteName = instanceConfig.SiteName;

            string frontendPath = string.Empty;
            string backendPath = string.Empty;
            string servicePath = string.Empty;
            // Stays 0.0 unless the frontend download succeeds; only the frontend's version is
            // recorded as the Portal 2 version.
            var downloadedVersion = new Version();
            var exceptionsTab = new List<Exception>();

            logger.LogInfo("Beginning Portal 2 packages download.");
            var downloadFrontendPromise = Task.Run(async () => frontendPath = await PackageDownload("Client.Portal2",
                PackageType.Portal2Frontend));
            var downloadBackendPromise = Task.Run(async () => backendPath =
                await PackageDownload("Client.Portal2.Web.Api", PackageType.Portal2Backend));
            var downloadService = Task.Run(async () => servicePath =
                await PackageDownload("Client.Portal2.Session.Service", PackageType.Portal2SessionService));

            // The three downloads run at the same time; each catches its own error, so WhenAll
            // finishes even when some fail and every failure is reported together below.
            await Task.WhenAll(downloadFrontendPromise, downloadBackendPromise, downloadService);

            async Task<string> PackageDownload(string app, PackageType packageType)
            {
                try
                {
                    var path = Path.Combine(this.applicationFolderService.TemporaryInstallationFolder, app);
                    // packages must hold an entry for each of the three package types; a missing
                    // key throws here, and the error is collected like a download error.
                    var version = await this.portal2PackageInstallationService.GetAndExtractNugetPackage(packageType, path, packages[packageType]);
                    if (packageType == PackageType.Portal2Frontend)
                        downloadedVersion = version;
                    return path;
                }
                catch (Exception ex)
                {
                    exceptionsTab.Add(ex);
                }

                return null;
            }

            if (exceptionsTab.Any())
            {
                var msgExceptions = exceptionsTab.Select((ex) => ex.Message);
                var msg = string.Join("\n", msgExceptions);
                logger.LogInfo("Failed to download Portal 2 packages. Reason: " + msg);
                throw new Exception("The following errors occurred: \n" + msg);
            }
            
            logger.LogInfo("Downloading Portal 2 packages completed!");

            Portal2Configuration portal2Configuration;
            // When Flow is newer than the transition version and the old layout is present, its
            // settings are carried over, so this counts as a migration rather than a fresh
            // install.
            if (flowVersion > Portal2TransitionVersion.Version && this.portal2612InstallationStrategy.IsInstalled())
            {
                portal2Configuration = this.portal2612InstallationStrategy.GetConfiguration() as Portal2Configuration;
            }
            else if(this.IsInstalled()){
                portal2Configuration = this.GetConfiguration() as Portal2Configuration;
            }
            else
            {
                // Only a fresh install uses the caller's URLs and enableSso; the other two
                // branches keep the stored values.
                portal2Configuration = new Portal2Configuration(
                    flowServerUrl,
                    instanceConfig,
                    webServerService.GetPortByWebsiteName(serverSiteName),
                    this.applicationFolderService.InstallationFolder,
                    this.applicationFolderService.StorageFolder,
                    externalUrl,
                    installConfig.SsoCommonSecret,
                    enableSso);
            }

            try
            {
                logger.LogInfo("Beginning Portal 2 packages installation.");
                // GetConfiguration can return null, for example for a pre-2020 version, and the
                // install stops here before touching any files.
                if(portal2Configuration == null) throw new Exception("Unable to setup configuration for Portal 2");
                if (this.IsInstalled())
                {
                    // The backup is taken only for an existing current install, before any package
                    // overwrites it.
                    this.backupResult = backupService.DoBackup(portal2Configuration.InstallDirectory);
                }
                
                portal2Configuration.UpdateVersion(downloadedVersion);

                this.portal2PackageInstallationService.Install(portal2Configuration, "Elberix.Flow.Client.Portal2",
                    Path.Combine(this.applicationFolderService.TemporaryInstallationFolder, frontendPath));
                this.portal2PackageInstallationService.Install(portal2Configuration, "Elberix.Flow.Client.Portal2.Web.Api",
                    Path.Combine(this.applicationFolderService.TemporaryInstallationFolder, backendPath));

                // ServerManager gives null if the factory's server manager is not a
                // DotNetServerManager, and then the pool name passed on is null.
                using (var dotNetServerManager = ServerManager)
                {
                    // The name is built as site name, a dot, then the session service application
                    // path with slashes trimmed; for example, site Flow and path
                    // /Client.Portal2.Session.Service give Flow.Client.Portal2.Session.Service.
                    var pool = dotNetServerManager?.GenerateAppPoolName(
                        $"{instanceConfig.SiteName}.{instanceConfig.GetApplicationPath("Client.Portal2.Session.Service").Trim('/')}");

                    portal2Configuration.UpdateSessionServiceAppPoolName(pool);
                }

                this.portal2PackageInstallationService.Install(portal2Configuration, "Elberix.Flow.Client.Portal2.Session.Service",
                    Path.Combine(this.applicationFolderService.TemporaryInstallationFolder, servicePath));

                // The version is saved to instanceConfig and the registry only after all three
                // packages install, so a failure leaves the old version in place.
                instanceConfig.Portal2Version = downloadedVersion;
                RegistryService.UpdatePortal(instanceConfig);

                // The old layout is removed only after the new install succeeds, so a failed
                // migration leaves it usable.
                if (flowVersion > Portal2TransitionVersion.Version && this.portal2612InstallationStrategy.IsInstalled())
                {
                    this.portal2612InstallationStrategy.UnInstall();
                }
            }
            catch (Exception)
            {
                logger.LogInfo("Installing Portal 2 packages failed. ");
                // The restore needs both an existing install and a backup; a fresh install that
                // fails has nothing to restore.
                if (this.IsInstalled() && this.backupResult != null)
                {
                    this.backupService.RestoreBackup(this.backupResult);
                }
                throw;
            }
            finally
            {
                // The backup is deleted after a successful install and also after a restore, since
                // this block runs either way.
                if (this.IsInstalled() && this.backupResult != null)
                {
                    this.backupService.DeleteBackup(this.backupResult);
                }

                // The temporary folder is removed in every case; if the delete throws, that
                // exception replaces any exception from the try block.
                Directory.Delete(this.applicationFolderService.TemporaryInstallationFolder, true);
                logger.LogInfo("Installing Portal 2 packages completed!");
            }
        }
        
        public Dictionary<PackageType, IPackageWrapper> GetPackages(Dictionary<PackageType, NuGetVersion> versions)
        {
            var result = new Dictionary<PackageType, IPackageWrapper>();
            
            foreach (var pkg in versions)
            {
                // Single throws unless exactly one available version matches the requested one by
                // CompareToBuild, so a missing or ambiguous version stops the whole call.
                var version = packageService.GetPackageVersions(pkg.Key).Single(vv => VersionHelpers.CompareToBuild(vv.Version, pkg.Value.Version) == 0);
                var selectedPackage = packageService.GetPackage(pkg.Key, version);
                result.Add(pkg.Key, selectedPackage);
            }
            
            return result;
        }

        public void UnInstall()
        {
            logger.LogInfo("Beginning Portal 2 uninstallation");
            if (!this.IsInstalled())
            {
                return;
            }

            // Uses the same configuration as GetConfiguration, so a pre-2020 install is left alone
            // here.
            var configuration = GetConfiguration() as Portal2Configuration;

            if (configuration == null) return;
            
            this.serverManager.Site(configuration.WebSiteName).RemoveApplication($"/{configuration.FrontEndApplicationName}");
            this.serverManager.Site(configuration.WebSiteName).RemoveApplication($"/{configuration.BackEndApplicationName}");
            this.serverManager.Site(configuration.WebSiteName).RemoveApplication($"/{configuration.SessionServiceApplicationName}");
            
            // The session service has its own app pool, removed apart from the pool the frontend
            // and backend share.
            this.serverManager.RemoveAppPool(configuration.SessionServiceAppPoolName);
            this.serverManager.RemoveAppPool(configuration.AppPoolName);

            this.serverManager.CommitChanges(new MessageBoxWrapper());
            // Forces a collection and runs pending finalizers so released objects can drop their
            // file handles before the folder is deleted.
            GC.Collect();
            
            GC.WaitForPendingFinalizers();
            try
            {
                Directory.Delete(configuration.InstallDirectory, true);
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException || ex is IOException)
            {
                logger.LogInfo("Portal 2 uninstallation completed with errors. Some files were locked during the process. ");
                MessageBox.Show(@"Some of the files are locked and needs to be removed manually. ", "Locked files",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            
            logger.LogInfo("Portal 2 uninstallation completed!");
        }

        /// <summary>
        /// A new lookup on each read; the result is null if the registered server manager is not a
        /// DotNetServerManager.
        /// </summary>
        private static DotNetServerManager ServerManager => InstallServicesFactory.GetService<IServerManager>() as DotNetServerManager;
    }
}
