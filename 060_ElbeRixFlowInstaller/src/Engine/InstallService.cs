/*
 * Installs, extends, uninstalls and upgrades a Flow instance on IIS. Each flow builds one handler
 * per component, either from the factory for the supplied packages or by scanning the instance's
 * parent folder through installTools. It then drives the handlers through install, IIS
 * configuration and configure steps, committing server-manager changes between phases. Sites are
 * stopped before files change and started again at the end, and the instance is added to, updated
 * in or removed from the registry. Upgrade backs up component folders first and restores them when
 * export, extraction, configuration or import throws or reports failure.
 */
using Microsoft.Web.Administration;

using ElbeRix.Flow.Installer.Engine.Components;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Factories;
using ElbeRix.Flow.Installer.Forms;
using ElbeRix.Flow.Installer.Helpers;
using ElbeRix.Flow.Installer.Services;
using ElbeRix.Flow.Server.Export;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.WinForms.Wrappers;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ElbeRix.Flow.Installer.Engine
{
  /// <summary>
  /// Apart from its injected services it keeps no per-call state, but the static
  /// SkipUrlRewriteInstall flag and the custom-connector temp path are shared by every instance in
  /// the process.
  /// </summary>
  public class InstallService
  {
    private readonly INcLogger logger;
    private readonly IServerManager serverManager;
    private readonly IInstallTools installTools;
    private readonly IScriptService scriptService;
    /// <summary>
    /// Passed to every CommitChanges call on the server manager.
    /// </summary>
    private readonly MessageBoxWrapper messageBoxWrapper;

    /// <summary>
    /// Static, so setting it affects every InstallService in the process; InstallIisFeatures checks
    /// it before running the URL Rewrite script.
    /// </summary>
    public static bool SkipUrlRewriteInstall = false;

    /// <summary>
    /// Sits under the current user's roaming application data folder. A full upgrade copies the
    /// first handler's bin\CustomConnectors here before extracting and copies it back once the
    /// upgrade succeeds.
    /// </summary>
    private static readonly string CustomConnectorsTempDirectory = Environment.GetFolderPath(
      Environment.SpecialFolder.ApplicationData) + @"\Elberix\CustomConnectorsTemp";

    /// <summary>
    /// The script service and message box wrapper are created here rather than injected, so only
    /// the server manager, logger and install tools can be swapped.
    /// </summary>
    public InstallService(IServerManager serverManager, INcLogger logger, IInstallTools installTools)
    {
      this.logger = logger;
      this.serverManager = serverManager;
      this.installTools = installTools;
      messageBoxWrapper = new MessageBoxWrapper();
      scriptService = new ScriptService();
    }

    /// <summary>
    /// Builds a handler per package and installs and configures them all with logging on. It then
    /// starts the site, records a new InstanceConfig with a fresh Guid in the registry and offers
    /// URL Rewrite. ManualRights in the result is true when any handler's Configure step returned
    /// false.
    /// </summary>
    public async Task<InstallResult> Install(InstallConfig config, Action<string> updateStatus)
    {
      logger.LogInfo("Install started");
      var installationResults = new Dictionary<PackageType, IInstallationResult>();
      var handlers = GetHandlers(config);

      // The dictionary's first entry decides the major and minor version passed to every handler;
      // with no packages, firstPackage is the default pair, its Value is null and reading Version
      // throws.
      var firstPackage = config.Packages.FirstOrDefault();
      var version = firstPackage.Value.Version;

      var installResult = new InstallResult();

      bool configurationError =
        await InstallAndConfigureComponents(config, new Tuple<int, int>(version.Major, version.Minor), updateStatus, installationResults,
          handlers, true);

      logger.LogInfo("Starting IIS site");
      // InstallAndConfigureComponents leaves the site stopped, so it is started here before the
      // instance is registered.
      config.SelectedSite.Start();

      // AppName and ComponentUrl come from the Server handler's result, so, as in
      // InstallAndConfigureComponents, a config without a Server package throws
      // KeyNotFoundException.
      var instanceConfig =
        new InstanceConfig
        {
          Id = Guid.NewGuid(),
          InstanceName = config.EnvironmentName,
          SiteName = config.SelectedSite.Name(),
          ApplicationPath = $"/{installationResults[PackageType.Server].AppName}",
          ServerBaseUrl = config.ServerBaseUrl,
          Directory = config.ApplicationPath,
          StorageDirectory = config.StoragePath,
          Version = config.Packages[PackageType.Server].Version
        };

      RegistryService.AddServer(instanceConfig);

      // Runs after the registry write, and InstallUrlRewrite catches its own exceptions, so a
      // failed module install never undoes the instance.
      InstallIisFeatures();

      installResult.Url = installationResults[PackageType.Server].ComponentUrl;
      installResult.ManualRights = configurationError;
      installResult.InstallPortal2 = config.InstallPortal2;
      installResult.InstanceConfig = instanceConfig;

      return installResult;
    }

    /// <summary>
    /// Runs the URL Rewrite script only when the registry reports the module absent and the static
    /// skip flag is off; if the registry reports it present, nothing runs.
    /// </summary>
    private void InstallIisFeatures()
    {
      bool isrewrite = RegistryService.GetUrlRewrite();
      if (!isrewrite && !SkipUrlRewriteInstall)
      {
        InstallUrlRewrite();
      }
    }

    /// <summary>
    /// One handler per package key; the dictionary's order is the order in which the install and
    /// configure loops visit them.
    /// </summary>
    private Dictionary<PackageType, IComponentHandler> GetHandlers(InstallConfig config)
    {
      return config.Packages.ToDictionary(p => p.Key, p 
        => ComponentHandlerFactory.CreateComponentHandler(logger, p.Key));
    }

    /// <summary>
    /// Lets InstallAndConfigureComponents silence its progress messages when
    /// InstallAdditionalComponents calls it with log set to false.
    /// </summary>
    private void LogInfo(string message, bool log=true)
    {
      if (log)
      {
        logger.LogInfo(message);
      }
    }

    /// <summary>
    /// Rebuilds the InstallConfig from the site, stops the site and gathers install results for
    /// both the new handlers and components already on disk. Later Configure steps can therefore
    /// see every component's URL. It then installs and configures only the new packages with the
    /// version read from installed files, and starts the site again.
    /// </summary>
    public async Task<InstallResult> InstallAdditionalComponents(ISite site, string applicationPath,
      Dictionary<PackageType, IPackageWrapper> packages, Action<string> updateStatus, InstanceConfig instanceConfig)
    {
      var config = RecreateInstallationConfig(site, applicationPath, packages, instanceConfig);

      site.Stop();

      // Polls every 500 ms with no timeout, so a site that never reports Stopped keeps this method
      // waiting.
      while (site.State() != SiteState.Stopped)
      {
        await Task.Delay(500);
      }

      var installationResults = new Dictionary<PackageType, IInstallationResult>();
      var handlers = GetHandlers(config);

      // Results for the new handlers are recreated up front so handlers can see each other; their
      // Install calls later overwrite these entries.
      foreach (var handler in handlers)
      {
        var installationResult =
          handler.Value.RecreateInstallationResult(site, applicationPath, config.EnvironmentName);
        installationResults[installationResult.PackageType] = installationResult;
      }

      // Try searching for other components
      var parentPath = Path.Combine(site.PhysicalPath(applicationPath), @"..");
      // Components found on disk only contribute results; an entry with the same PackageType
      // replaces the one recreated above, and none of them is reinstalled.
      var otherHandlers = installTools.GetInstalledComponents(parentPath);
      foreach (var handler in otherHandlers.ToArray())
      {
        var installationResult =
          handler.RecreateInstallationResult(site, applicationPath, config.EnvironmentName);
        installationResults[installationResult.PackageType] = installationResult;
      }

      // Read from the environment folder, e.g. "C:\Apps\" + "My.Env" + "\" gives
      // "C:\Apps\My.Env\".
      var version = installTools.GetMajorMinorVersion(config.ApplicationPath + @"\" + config.EnvironmentName + @"\");
      bool configurationError = await InstallAndConfigureComponents(config, version, updateStatus, installationResults,
        handlers, false);

      site.Start();

      // Same unbounded 500 ms poll, waiting this time for Started.
      while (site.State() != SiteState.Started)
      {
        await Task.Delay(500);
      }

      return
        new InstallResult
        {
          Url = installationResults[PackageType.Server].ComponentUrl,
          ManualRights = configurationError
        };
    }

    /// <summary>
    /// A null pool or handler skips the step silently, and any exception is only logged, so bit
    /// configuration never stops an install.
    /// </summary>
    private void TryConfigureBitConfiguration(IComponentHandler handler, ApplicationPool pool, Version version)
    {
      try
      {
        if (pool == null || handler == null)
        {
          return;
        }

        handler.ApplyBitConfiguration(pool, version);
      }
      catch (Exception ex)
      {
        LogInfo("Failed to configure bit configuration... - " + ex.Message);
      }
    }

    /// <summary>
    /// Runs in two phases. First, each handler gets the version, installs and applies its IIS
    /// settings; a commit and a one-second pause follow. Then portal addresses are written into the
    /// server, and each handler gets the parent folder and runs Configure against all results.
    /// Returns true if any Configure returned false, and leaves the site stopped.
    /// </summary>
    private async Task<bool> InstallAndConfigureComponents(InstallConfig config, Tuple<int, int> version, Action<string> updateStatus,
      Dictionary<PackageType, IInstallationResult> installationResults, Dictionary<PackageType, IComponentHandler> handlers, bool log)
    {
      LogInfo("Stopping IIS site", log);
      // Stopped before any handler writes files; callers are responsible for starting it again.
      config.SelectedSite.Stop();

      foreach (var componentHandler in handlers)
      {
        componentHandler.Value.SetVersion(version.Item1, version.Item2);

        var message = $"Installing {componentHandler.Value.Name}";
        updateStatus.Invoke(message);

        // The handler calls back with an application pool and Version pair, which goes through
        // TryConfigureBitConfiguration so a failure there is only logged.
        installationResults[componentHandler.Key] =
          await componentHandler.Value.Install(serverManager, config, (pair) =>
          {
            TryConfigureBitConfiguration(componentHandler.Value, pair.Item1, pair.Item2);
          });

        componentHandler.Value.ApplyIisConfiguration(serverManager, config.SelectedSite, config.EnvironmentName);
      }

      LogInfo("Committing IIS changes", log);
      // Committing after the install phase makes the new applications exist before PhysicalPath is
      // read and Configure runs.
      serverManager.CommitChanges(messageBoxWrapper);

      await Task.Delay(1000);
      var applicationPath = "/" + installationResults[PackageType.Server].AppName;
      // Parent of the Server folder, e.g. C:\Apps\My.Env\Server\.. which resolves to
      // C:\Apps\My.Env, and is given to every handler through SetAppPath.
      string appPath = Path.Combine(config.SelectedSite.PhysicalPath(applicationPath), @"..");
      bool configurationError = false;

      // A portal address is written only for portal types being installed in this run; with both
      // present, the Portal2 address is written second.
      if (handlers.ContainsKey(PackageType.Portal))
      {
        SetPortalAddressForServer(
          logger,
          config,
          version,
          installationResults,
          PackageType.Portal
        );
      }

      if (handlers.ContainsKey(PackageType.Portal2))
      {
        SetPortalAddressForServer(
          logger,
          config,
          version,
          installationResults,
          PackageType.Portal2
        );
      }

      // Every handler is configured even after one fails; the flag only records that some step
      // did.
      foreach (var componentHandler in handlers)
      {
        var message = $"Configuring {componentHandler.Value.Name}";
        updateStatus.Invoke(message);
        componentHandler.Value.SetAppPath(appPath);

        if (!await componentHandler.Value.Configure(serverManager, config, installationResults))
        {
          configurationError = true;
        }
      }

      LogInfo("Committing IIS changes", log);
      // A second commit saves the changes made by the Configure steps.
      serverManager.CommitChanges(messageBoxWrapper);

      return configurationError;
    }

    /// <summary>
    /// Writes a portal's URL into the server configuration through a new Server handler from the
    /// factory, not the one in handlers. It needs results for both the portal type and Server; any
    /// other package type throws ArgumentException.
    /// </summary>
    private static void SetPortalAddressForServer(
      INcLogger logger,
      InstallConfig config,
      Tuple<int, int> version,
      IReadOnlyDictionary<PackageType, IInstallationResult> installationResults,
      PackageType packageType
    )
    {
      switch (packageType)
      {
        case PackageType.Portal:
        case PackageType.Portal2:
          var serverComponent =
            (ServerComponent)ComponentHandlerFactory.CreateComponentHandler(
              logger,
              PackageType.Server);
          serverComponent.SetVersion(version.Item1, version.Item2);
          serverComponent.SetFlowPortalAddress(
            installationResults[packageType].ComponentUrl,
            installationResults[PackageType.Server].AppName,
            config.SelectedSite
          );
          break;

        default:
          throw new ArgumentException("Can only set flow portal address for server with an portal component");
      }
    }

    /// <summary>
    /// Rebuilds an InstallConfig for an existing instance from IIS; packages may be null, as
    /// Uninstall passes, and only ServerBaseUrl is taken from instanceConfig.
    /// </summary>
    public InstallConfig RecreateInstallationConfig(ISite site, string applicationPath,
      Dictionary<PackageType, IPackageWrapper> packages, InstanceConfig instanceConfig)
    {
      var config = new InstallConfig
      {
        Packages = packages,
        SelectedSite = site
      };

      // The physical path is expected to end in <environment>\<component>. For example,
      // C:\Apps\My.Env\Server splits into ["C:","Apps","My.Env","Server"] (at either kind of
      // separator). That gives ApplicationPath "C:\Apps\" and EnvironmentName "My.Env".
      var physicalPath = site.PhysicalPath(applicationPath).TrimEnd('\\', '/');
      var pathList = physicalPath.Trim('\\', '/').Split('\\', '/');
      // The two GetDirectoryName calls strip first the component and then the environment folder:
      // C:\Apps\My.Env\Server becomes C:\Apps\My.Env, then C:\Apps, plus a separator.
      config.ApplicationPath = Path.GetDirectoryName(Path.GetDirectoryName(physicalPath)) + Path.DirectorySeparatorChar;
      // The environment folder name is taken as it is. This path needs at least
      // two segments, or the index goes negative and throws.
      config.EnvironmentName = pathList[pathList.Length - 2];
      config.ServerBaseUrl = instanceConfig.ServerBaseUrl;
      
      // Reads the installed web.config of this application from the site's folder for it. The
      // indexer yields null when "ssoCommonSecret" (as the server component writes it) is absent, so reading Value then throws a
      // NullReferenceException.
      var configuration = site.OpenWebConfiguration(applicationPath);
      config.SsoCommonSecret = configuration.AppSettings.Settings["ssoCommonSecret"].Value;

      return config;
    }

    /// <summary>
    /// Works in order: stop the site, uninstall each component found on disk, uninstall Portal2,
    /// optionally remove the site, and commit. It then optionally deletes data, deletes component
    /// folders, removes the registry entry, and restarts the site if it was kept.
    /// </summary>
    public async Task Uninstall(ISite site, string applicationPath, InstanceConfig instanceConfig, bool removeData, IServerManager inputServerManager)
    {
      logger.LogInfo("Uninstall started");
      // Only passed on to the Portal2 strategies below.
      var installConfig = RecreateInstallationConfig(site, applicationPath, null, instanceConfig);

      // Cuts from the last dot and drops the leading slash, e.g. "/My.Env.Server" gives "My.Env";
      // a path with no dot makes Remove throw ArgumentOutOfRangeException.
      var appBaseName = applicationPath
        .Remove(applicationPath.LastIndexOf(".", StringComparison.Ordinal))
        .TrimStart('/');

      var uninstallConfig = new UninstallConfig
      {
        InstanceConfig = instanceConfig,
        RemoveData = removeData,
        Site = site,
        AppBaseName = appBaseName
      };

      var physicalPath = site.PhysicalPath(applicationPath);

      // Falls back to the registered directory when IIS has no path; the equality check catches a
      // Directory that adds nothing to the combined path.
      if (physicalPath == null)
      {
        physicalPath = Path.Combine(instanceConfig.Directory, @"Elberix Flow\Server");
        if (physicalPath == @"Elberix Flow\Server")
        {
          throw new Exception("Unable to setup a physical Flow Server path. Please restart the Installer and retry. ");
        }
      }

      // Folder holding all component folders; used both to find installed components and to delete
      // their folders.
      var appPath = Path.Combine(physicalPath, @"..");

      Dictionary<string, string> settings = site.GetSettings(applicationPath);

      string storagePath;

      try
      {

        // Any failure reading the key is replaced by a general exception, raised before the site
        // is stopped or anything removed.
        storagePath = settings["storagePath"];
      }
      catch
      {
        throw new Exception("Configuration data are corrupted or does not exist. ");
      }

      logger.LogInfo("Stop site");
      // The first lambda calls Stop only while the site isn't Stopped, and the second reports when
      // it is; the text names the step.
      await ActionHelper.WaitUntilDone(() =>
      {
        if (site.State() != SiteState.Stopped)
        {
          site.Stop();
        }
      }, () => site.State() == SiteState.Stopped, "Stop '" + site.Name() + "' site");

      // Materialised once, so the same handlers drive folder deletion after their Uninstall calls
      // have changed the disk.
      var componentHandlers = installTools.GetInstalledComponents(appPath).ToArray();
      foreach (var componentHandler in componentHandlers)
      {   
        await componentHandler.Uninstall(inputServerManager, uninstallConfig);
      }

      var tmpService = InstallServicesFactory.GetService<IPackageService>();

      // Portal2 is removed through this strategy outside the component loop; both nested
      // strategies share one package service instance.
      var strategy = new Portal2InstallationStrategy(
        inputServerManager,
        new WebServerService(),
        new Portal2PackageInstallationService(
          new ScriptService(),
          tmpService,
          installTools,
          instanceConfig
        ),
        new BackupService(),
        new Portal2612InstallationStrategy(
          inputServerManager,
          new WebServerService(),
          new Portal2ApplicationFolderService(instanceConfig),
          installTools,
          new FileService(),
          instanceConfig,
          installConfig
        ),
        new Portal2ApplicationFolderService(instanceConfig),
        tmpService,
        instanceConfig,
        installConfig
      );

      strategy.UnInstall();

      bool siteRemoved = false;
      // A site named "Default Web Site" is never offered for removal; any other site is removed
      // only after the user answers Yes.
      if (site.Name() != "Default Web Site" && MessageBox.Show("Remove '" + site.Name() + "' site?", "Remove site",
        MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
      {
        inputServerManager.RemoveSite(site.Name());
        siteRemoved = true;
      }

      logger.LogInfo("Server manager commit changes");
      // One commit covers the component uninstalls and the site removal.
      inputServerManager.CommitChanges(messageBoxWrapper);
      await Task.Delay(1000);

      // Storage data goes only when removeData is set and the folder still exists.
      if (removeData && Directory.Exists(storagePath))
      {
        logger.LogInfo("Delete Data: " + storagePath);
        FileIOHelper.DeleteDirectoryHard(storagePath);
      }

      // Deletes each component's folder by FolderName; the parent folder itself stays.
      if (Directory.Exists(appPath))
      {
        foreach (var componentHandler in componentHandlers)
        {
          var folderPath = Path.Combine(appPath, componentHandler.FolderName);
          logger.LogInfo("Delete: " + folderPath);
          if (Directory.Exists(folderPath))
          {
            FileIOHelper.DeleteDirectoryHard(folderPath);
          }
        }
      }
    
      logger.LogInfo("Remove server instance from registry");

      RegistryService.RemoveServer(instanceConfig);

      logger.LogInfo("Start site");

      // A removed site is not restarted.
      if (!siteRemoved)
      {
        logger.LogInfo("Start site");
        await ActionHelper.WaitUntilDone(() =>
        {
          if (site.State() != SiteState.Started)
          {
            site.Start();
          }
        }, () => site.State() == SiteState.Started, "Start '" + site.Name() + "' site");
      }
    }

    /// <summary>
    /// Runs on the thread pool. A full upgrade exports and re-imports the database and carries
    /// custom connectors across; a service pack skips both. On a service pack, only Portal2Client
    /// is reconfigured. Validation and backup failures return flags in UpgradeResult, while
    /// failures after the backup restore it first and then return or rethrow.
    /// </summary>
    public Task<UpgradeResult> Upgrade(UpgradeConfig config, Version toVersion, Version fromVersion, bool isServicePack,  Action<string> statusUpdate)
    {
      return Task.Run(async () =>
      {
        logger.LogInfo(isServicePack ? "Apply service pack started." : "Upgrade started");
        // The Windows service name is the instance name plus " Service".
        var serviceName = config.InstanceConfig.InstanceName + " Service";
        var site =
          serverManager.Sites().FirstOrDefault(
            x => x.Name().Equals(config.InstanceConfig.SiteName));

        if (config.Packages == null || config.Packages.Count == 0)
        {
          throw new ArgumentException("Configuration does not include any packages.");
        }

        // Only handlers whose package type was supplied are upgraded; componentHandlers[0] below
        // throws IndexOutOfRangeException if none match.
        var componentHandlers = installTools.GetInstalledComponents(config.AppPath).Where(
          ch => config.Packages.ContainsKey(ch.PackageType)).ToArray();

        if (!isServicePack)
        {
          // Which component's connectors are saved depends on the order GetInstalledComponents
          // returns.
          installTools.CopyDirectory($@"{config.AppPath}\{componentHandlers[0].FolderName}\bin\CustomConnectors",
            CustomConnectorsTempDirectory, true);
        }

        
        
        var upgradeResult = new UpgradeResult();
        var hasPortal2 = false;
        // The first handler that fails PreUpgradeValidation ends the upgrade with ValidationError
        // before the site is stopped or any file changes.
        foreach (var componentHandler in componentHandlers)
        {
          if (componentHandler.PackageType == PackageType.Portal2Client)
          {
            hasPortal2 = true;
          }

          if (componentHandler.PreUpgradeValidation(upgradeResult, config, site))
          {
            continue;
          }
          

          upgradeResult.ValidationError = true;
          return upgradeResult;
        }

        if (site == null)
        {
          if (Directory.Exists(CustomConnectorsTempDirectory))
          {
            installTools.DeleteDirectory(CustomConnectorsTempDirectory);
          }
          throw new ArgumentException(@"No site found " + site);
        }
      
        var installationResults = new Dictionary<PackageType, IInstallationResult>();

        // Results are recreated for a full upgrade, or for a service pack containing
        // Portal2Client, the only cases that later read them; | evaluates both plain bools, giving
        // the same result as ||.
        if (!isServicePack | hasPortal2)
        {
          foreach (var componentHandler in componentHandlers)
          {
            componentHandler.ExtractConfiguration(config.InstanceConfig.InstanceName, site);
            var installResults = componentHandler.RecreateInstallationResult(site,
              config.InstanceConfig.ApplicationPath, config.InstanceConfig.SiteName);
            installationResults[componentHandler.PackageType] = installResults;
          }
        }
  
        // An ApplicationException whose message contains "not installed" is tolerated; any other
        // is rethrown.
        if (ShouldUpgradeMethodUninstallService(toVersion, isServicePack))
        {
          LogInfo("Uninstall service");
          try
          {
            installTools.Uninstall(serviceName);
          }
          catch (ApplicationException ex)
          {
            if (!ex.Message.Contains("not installed"))
            {
              throw;
            }
          }
        }

        logger.LogInfo("Stop site");
        site.Stop();

        string applicationPoolNameRecycled = "";
        // The Server pool is stopped and its name kept so it can be started at the end, while
        // other pools are only recycled; without a Server handler the name stays empty.
        foreach (var componentHandler in componentHandlers.Where(c => c.HasAppPool))
        {
          var applicationPool = site.ApplicationPoolName(config.InstanceConfig.GetApplicationPath(componentHandler.FolderName));
          logger.LogInfo("Recycle app pool: " + applicationPool);
          if (componentHandler.FolderName == @"Server")
          {
            await serverManager.StopAppPool(applicationPool);
            applicationPoolNameRecycled = applicationPool;
          }
          else
          {
            serverManager.Recycle(applicationPool);
          }
        }

        // Unbounded poll through installTools.TaskDelay until the site reports Stopped.
        while (site.State() != SiteState.Stopped)
        {
          await installTools.TaskDelay(500);
        }

        // Counts down from 5 to 1 with one-second delays, adding about five seconds before backing
        // up.
        for (int i = 5; i >= 1; i--)
        {
          statusUpdate.Invoke("Waiting for site... " + i);
          await installTools.TaskDelay(1000);
        }

        statusUpdate.Invoke("Create backup");
        logger.LogInfo("Do backups");

        // Backup;
        var backupResult = installTools.DoSafeBackup(config.AppPath, componentHandlers.Select(c => c.FolderName).ToArray());
        // Nothing has been changed yet, so instead of restoring, the site is started, the service
        // reinstalled and BackupError returned.
        if (!backupResult.Success)
        {
          logger.LogInfo("Backups failed");
          logger.LogInfo(backupResult.Message);

          logger.LogInfo("Start site");
          site.Start();
          installTools.InstallAndStartServiceIfApplicable(config, () =>
          {
            logger.LogInfo("Install service");
          });

          return new UpgradeResult { BackupError = true };
        }

        // The export file sits in the app folder, named backup_ plus today's date as
        // day-month-year, with an .fzip extension.
        var dataBackupPath = Path.Combine(config.AppPath,
          $"backup_{DateTime.Today:dd-MM-yyyy}.fzip");

        bool manualRights = false;
        // Holds the label of the current phase so the catch block can log which step failed.
        string action = null;

        try
        {
          if (!isServicePack)
          {
            action = "Exporting database failed";
            statusUpdate.Invoke("Exporting database...");
            logger.LogInfo("Export to: " + dataBackupPath);
            // Exports from the backed-up copy of the Server folder, looked up by its original full
            // path; a non-zero result counts as failure.
            var exportResult = await installTools.Export(backupResult.BackupPaths[Path.Combine(config.AppPath, "Server")], config.StoragePath, dataBackupPath);

            if (exportResult != 0)
            {
              logger.LogInfo("Error exporting database");
              Restore(config, site, backupResult);
              if (Directory.Exists(CustomConnectorsTempDirectory))
              {
                installTools.DeleteDirectory(CustomConnectorsTempDirectory);
              }

              return new UpgradeResult { ImportError = true };;
            }
          }

          action = "Extracting failed";
          foreach (var componentHandler in componentHandlers)
          {
            statusUpdate.Invoke(@"Extracting " + componentHandler.Name + "...");
            logger.LogInfo(@"Extracting content for: " + componentHandler.DisplayName);
            var path  = Path.Combine(config.AppPath, componentHandler.FolderName);
            // Each package is downloaded and extracted into its component folder; the backup
            // allows rolling this back.
            await config.Packages[componentHandler.PackageType].DownloadAndExtract(path);
          }
          statusUpdate.Invoke(@"Extracting completed...");
          logger.LogInfo("Restore files");
          // The service pack flag and both versions are passed so installTools can choose which
          // files to bring back.
          installTools.RestoreLicenseAndConfigFiles(backupResult, isServicePack, toVersion, fromVersion);
          // Only handlers with an application pool get IIS settings, bit configuration and folder
          // rights; the Service type gets a null pool for bit configuration.
          foreach (var componentHandler in componentHandlers.Where(c => c.HasAppPool))
          {
            componentHandler.SetVersion(toVersion.Major, toVersion.Minor);
            componentHandler.ApplyIisConfiguration(serverManager, site, config.InstanceConfig.InstanceName);

            try
            {
              componentHandler.ApplyBitConfiguration(
                componentHandler.PackageType != PackageType.Service
                  ? serverManager.GetAppPool(site.ApplicationPoolName(
                    config.InstanceConfig.GetApplicationPath(componentHandler.FolderName)))
                  : null, toVersion);
            }
            catch (Exception ex)
            {
              logger.LogInfo("Failed setting bit configuration... : " + ex);
            }

            statusUpdate.Invoke(@"Set folder security rights for " + componentHandler.Name);

            var physicalPath = Path.Combine(config.AppPath, componentHandler.FolderName);
            try
            {
              var appPoolName = site.ApplicationPoolName(config.InstanceConfig.GetApplicationPath(componentHandler.FolderName));
              // Grants the pool's IIS virtual account Modify on the component folder; a failure
              // only sets ManualRights and the loop continues.
              var iisUser = @"IIS AppPool\" + appPoolName;
              installTools.AddDirectorySecurity(physicalPath, iisUser, System.Security.AccessControl.FileSystemRights.Modify, System.Security.AccessControl.AccessControlType.Allow);
            }
            catch (Exception)
            {
              statusUpdate.Invoke("Security rights failed for " + componentHandler.Name);
              manualRights = true;
            }
          }

          // Commits, waits a second, then offers URL Rewrite, as Install does.
          serverManager.CommitChanges(messageBoxWrapper);
          await installTools.TaskDelay(1000);
          InstallIisFeatures();

          // Reset application version in case it was changed
          var version = installTools.GetMajorMinorVersion(config.AppPath);
          foreach (var componentHandler in componentHandlers)
          {

            componentHandler.SetVersion(version.Item1, version.Item2);

            // Only on a service pack is Portal2Client reconfigured, with a config rebuilt from the
            // site and the results gathered above.
            if (componentHandler.PackageType == PackageType.Portal2Client && isServicePack)
            {
              var installConfig = RecreateInstallationConfig(site, config.InstanceConfig.ApplicationPath, config.Packages, config.InstanceConfig);
              await componentHandler.Configure(serverManager, installConfig, installationResults);
            }
          }

          if (!isServicePack)
          {
            // Each handler writes its extracted configuration back into the new files before the
            // database is imported.
            foreach (var componentHandler in componentHandlers)
            {
              componentHandler.ApplyConfiguration(config.InstanceConfig.InstanceName, site, installationResults);
            }
            

            logger.LogInfo("Import from: " + dataBackupPath);
            statusUpdate.Invoke("Importing database...");
            // Imports into the newly extracted Server folder, unlike the export, which read the
            // backup.
            var importResult = await installTools.Import(Path.Combine(config.AppPath, "Server"), config.StoragePath, dataBackupPath);
            if (importResult != 0)
            {
              logger.LogInfo("Error importing database");
              Restore(config, site, backupResult);
              if (Directory.Exists(CustomConnectorsTempDirectory))
              {
                installTools.DeleteDirectory(CustomConnectorsTempDirectory);
              }

              return new UpgradeResult { ManualRights = manualRights, ImportError = true };
            }
          }
        }
        catch (Exception ex)
        {
          // Any exception after the backup restores it, starts the site, clears the temp connector
          // folder and is rethrown.
          logger.LogError(action, ex);
          Restore(config, site, backupResult);
          if (Directory.Exists(CustomConnectorsTempDirectory))
          {
            installTools.DeleteDirectory(CustomConnectorsTempDirectory);
          }

          throw;
        }

        logger.LogInfo("Update version in registry");

        // Update version in config
        config.InstanceConfig.Version = toVersion;
        installTools.UpdateServer(config.InstanceConfig);

        logger.LogInfo("Start site");

        // Restarts the Server pool stopped earlier before the site.
        serverManager.StartAppPool(applicationPoolNameRecycled);
        site.Start();
        installTools.InstallAndStartServiceIfApplicable(config, () =>
        {
          logger.LogInfo("Install service");
        });

        // If deleting backups fails, BackupClearError is returned early, skipping the event log
        // check; a full upgrade still gets its connectors copied back.
        try
        {
          logger.LogInfo("Delete backups");
          installTools.DeleteBackups(backupResult);
        }
        catch (Exception)
        {
          if (Directory.Exists(CustomConnectorsTempDirectory))
          {
            if (!isServicePack)
            {
              installTools.CopyDirectory(CustomConnectorsTempDirectory,
                $@"{config.AppPath}\" + componentHandlers[0].FolderName + @"\bin\CustomConnectors", true);
            }
            installTools.DeleteDirectory(CustomConnectorsTempDirectory);
          }

          return new UpgradeResult
          {
            ManualRights = manualRights,
            BackupClearError = true
          };
        }


        //check if eventlog exists, if not install it with registry dir
        var eventLog = config.InstanceConfig.InstanceName;
        // Creates the NCFLog log and its source when either is missing, then writes one entry
        // under that source.
        if (!System.Diagnostics.EventLog.SourceExists(eventLog) || !System.Diagnostics.EventLog.Exists("NCFLog"))
        {
          using (var flowEventLog = new FlowEventLogInstaller())
          {
            flowEventLog.Install("NCFLog",
              config.InstanceConfig.InstanceName);
          }

          using (var ncLog =
            new System.Diagnostics.EventLog("NCFLog"))
          {
            ncLog.Source = eventLog;
            ncLog.WriteEntry(
              "NCFLog EventLog has been created");
          }
        }


        if (!isServicePack)
        {
          //Custom Connectors Backup and Copy temp location to new Portal 2 Install
          if (Directory.Exists(CustomConnectorsTempDirectory))
          {
            // Copies saved connectors into the first handler's bin\CustomConnectors with
            // overwriting on, then removes the temp folder.
            installTools.CopyDirectory(CustomConnectorsTempDirectory,
              $@"{config.AppPath}\" + componentHandlers[0].FolderName + @"\bin\CustomConnectors", true);
            installTools.DeleteDirectory(CustomConnectorsTempDirectory);
          }
        }

        return new UpgradeResult { ManualRights = manualRights };
      });
    }

    /// <summary>
    /// Rolls back extracted files, then starts the site and reinstalls the service, as the
    /// backup-failure path does.
    /// </summary>
    private void Restore(UpgradeConfig config, ISite site, BackupResult backupResult)
    {
      installTools.HardRestoreBackup(backupResult);
      logger.LogInfo("Start site");
      site.Start();
      installTools.InstallAndStartServiceIfApplicable(config, () =>
      {
        logger.LogInfo("Install service");
      });

    }

    /// <summary>
    /// Upgrading to 6.11 uninstalls the service whether or not it's a service pack. For 6.12 only a
    /// full upgrade does, a 6.12 service pack doesn't, and any other major version returns false.
    /// </summary>
    private bool ShouldUpgradeMethodUninstallService(Version version, bool isServicePack)
    {
      if (version.Major == 6 && version.Minor <= 11)
      {
        return true;
      }

      if (version.Major == 6 && version.Minor >= 12)
      {
        if (!isServicePack)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Sets the process execution policy, then runs Scripts\UrlRewriteInstall.ps1 from the current
    /// working directory; any exception becomes a warning dialog and installation continues.
    /// </summary>
    private void InstallUrlRewrite()
    {
      string scriptPath = Path.Combine(Environment.CurrentDirectory, "Scripts");
      string scriptFileName = "UrlRewriteInstall.ps1";

      try
      {
        scriptService.ExecutePowerShellScript("Set-ExecutionPolicy -Scope Process -ExecutionPolicy " +
            "Unrestricted -Force; Get-ExecutionPolicy", false);

        scriptService.ExecutePowerShellScript(scriptPath, scriptFileName, null);
      }
      catch (Exception e)
      {
        // Only the text before the first "At" is shown; a message without "At" is shown in full.
        var validationMessages = e.Message.Split(new[] { "At" },
            StringSplitOptions.None);

        MessageBox.Show(@"Unable to install URL Rewrite module. " + Environment.NewLine +
            "Reason: " + validationMessages[0] + Environment.NewLine +
            "Please download and install it manually.", @"URL Rewrite install failure",
            MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1,
            MessageBoxOptions.DefaultDesktopOnly);
      }
    }
  }
}
