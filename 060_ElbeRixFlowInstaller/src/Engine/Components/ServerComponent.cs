/*
 * Installs and configures the Flow server web application on an IIS site and builds the
 * ServerInstallationResult that the Portal reads in its own Configure step. Install extracts the
 * package, creates the app pool, the IIS application, the storage folder and the event log source,
 * and generates a new SSO secret. Configure grants the app pool user modify rights, writes
 * appSettings and seeds an initial admin into the data store. Checks against the inherited Major
 * and Minor values decide whether the portal address is written and whether the app pool is set up
 * for Quartz.
 */
using Microsoft.Web.Administration;
using ElbeRix.Flow.Installer.Engine.Components.Configurations;
using ElbeRix.Flow.Installer.Engine.Components.InstallationResults;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Threading.Tasks;
using IWebConfiguration = ElbeRix.Flow.Installer.Engine.Components.Configurations.IConfiguration;
using ElbeRix.Framework.Diagnostic.Log;
using static ElbeRix.Flow.Installer.Engine.AppComponent;

namespace ElbeRix.Flow.Installer.Engine.Components
{
	/// <summary>
	/// Required server component; the Portal component casts this component's result to
	/// ServerInstallationResult.
	/// </summary>
	public class ServerComponent : HttpsConfigurableWebAppComponent, IComponentHandler
	{
		public ServerComponent(INcLogger ncLogger, IInstallTools installTools, IWebConfigurationManager webConfiguration) : base(ncLogger, installTools, webConfiguration) { }

		public int Priority => 1;
		public string Name => "server";
		public string DisplayName => "Server";
		public override string FolderName => "Server";
		public bool Required => true;
		public bool Inline => false;
		public bool HasAppPool => true;
		public bool isDisabled => Dependencies().Any();
		public override PackageType PackageType => PackageType.Server;

		public ServerComponent(INcLogger logger) : this(logger, new InstallToolsWrappers(logger), new DotNetWebConfigurationManager()) { }

		public Task<IInstallationResult> Install(IServerManager serverManager, InstallConfig config, Action<(ApplicationPool, Version)> bitConfigurator)
		{
			// The async lambda is unwrapped by Task.Run, so the returned task completes after
			// extraction and setup have finished.
			return Task.Run<IInstallationResult>(async () =>
			{
				logger.LogInfo($"{config.EnvironmentName} {FolderName}: INSTALLING");

				// Spaces in the environment name become dots, so "My Env" gives "My.Env.Server";
				// Configure derives the same name, and the two must stay in step.
				var serverName = $"{config.EnvironmentName.Replace(' ', '.')}.Server";
				// The pool name is prefixed with the site name, e.g. "SiteA.My.Env.Server", and
				// the returned name is used from here on.
				var appPoolName = serverManager.AddApplicationPool(config.SelectedSite.Name() + "." + serverName);

				// Each environment gets its own folder under the configured storage root.
				var storagePath = Path.Combine(config.StoragePath, config.EnvironmentName);

				var serverPath = Path.Combine(config.ApplicationPath,
					config.EnvironmentName, FolderName);

				var site = config.SelectedSite;

				logger.LogDebug($"{config.EnvironmentName} {FolderName}: EXTRACTING");
				// Extracts into serverPath, which CreateSite then uses as the application's
				// physical path.
				await config.Packages[PackageType.Server].DownloadAndExtract(serverPath);

				logger.LogDebug($"{config.EnvironmentName} {FolderName}: CREATING IIS APPLICATION");
				site.CreateSite("/" + serverName, serverPath, appPoolName);

				logger.LogDebug($"{config.EnvironmentName} {FolderName}: CREATING STORAGE PATH");
				if (!Directory.Exists(storagePath))
				{
					Directory.CreateDirectory(storagePath);
				}

				var serviceEndpoint = site.ComposeAppUrl(serverName);
				var eventLogName = "NCFLog";
				var eventLogSource = config.EnvironmentName;
				// Runs when either the source or the log is missing, and ends by writing a first
				// entry under the new source.
				if (!EventLog.SourceExists(eventLogSource) || !EventLog.Exists(eventLogName))
				{
					using (var flowEventLogInstaller = new FlowEventLogInstaller())
					{
						flowEventLogInstaller.Install(eventLogName, eventLogSource); //this will try to register event source. Requires admin
					}
					using (var flowEventSource = new EventLog(eventLogName))
					{
						flowEventSource.Source = eventLogSource;
						flowEventSource.WriteEntry($"{eventLogName} EventLog has been created");
					}
				}

				logger.LogInfo($"{config.EnvironmentName} {FolderName}: INSTALLED");
                // bitConfigurator is optional and receives the new pool and the package version.
                bitConfigurator?.Invoke((serverManager.GetAppPool(appPoolName), config.Packages[PackageType.Server].Version));
                // The SSO secret is a new GUID in "N" format, 32 hex digits with no hyphens;
                // Configure writes it to the server's appSettings, and the Portal copies it.
                return new ServerInstallationResult(serverName, serviceEndpoint, storagePath, Guid.NewGuid().ToString("N"));
			});
		}

		public override void ApplyIisConfiguration(IServerManager serverManager, ISite site, string environmentName)
		{
			base.ApplyIisConfiguration(serverManager, site, environmentName);

			// Looks up the pool of the already existing server application for this environment.
			var appPoolName = site.ApplicationPoolName(GetAppVirtualPath(environmentName, FolderName));

			if (UsingQuartz())
			{
				logger.LogDebug($"Configuring app for Quartz");
				ConfigAppForQuartz(appPoolName, serverManager, GetIisAppName(environmentName, FolderName), site);
			}
		}

		public Task<bool> Configure(IServerManager serverManager, InstallConfig config, Dictionary<PackageType, IInstallationResult> installationResults)
		{
			return Task.Run(() =>
			{
				logger.LogInfo($"{config.EnvironmentName} {FolderName}: CONFIGURING");

				// Failures while setting permissions are caught and logged, and success becomes
				// false, but the app settings and seeding steps still run.
				var success = true;

				try
				{
					var appName = config.EnvironmentName.Replace(' ', '.') + ".Server";
					// Rebuilds the same "My.Env.Server" name that Install used, to find the
					// physical path and the pool.
					var strippedPath = config.SelectedSite.PhysicalPath("/" + appName);
					var appPoolName = config.SelectedSite.ApplicationPoolName("/" + appName);
					var appUser = serverManager.GetAppNameUser(appPoolName);

					logger.LogDebug($"{config.EnvironmentName} {FolderName}: AddDirectorySecurity {strippedPath}");
					serverManager.SetAnonymousAuthentication(config.SelectedSite.Name(), appName);
					// The app pool user gets Modify rights on the application folder and on the
					// environment storage folder.
					installTools.AddDirectorySecurity(strippedPath, appUser, FileSystemRights.Modify, AccessControlType.Allow);

					logger.LogDebug($"{config.EnvironmentName} {FolderName}: AddDirectorySecurity {config.StoragePath}");
					var storagePath = Path.Combine(config.StoragePath, config.EnvironmentName);
					installTools.AddDirectorySecurity(storagePath, appUser, FileSystemRights.Modify, AccessControlType.Allow);
					serverManager.SetApplicationWasmMimeType(logger);
				}
				catch (Exception)
				{
					success = false;
					logger.LogError($"{config.EnvironmentName} {FolderName}: AddDirectorySecurity FAILED");
				}

				// Throws if the Server result is missing or is not a ServerInstallationResult.
				var serverResult = (ServerInstallationResult) installationResults[PackageType.Server];
				logger.LogDebug($"{config.EnvironmentName} {FolderName}: SETTING SERVER APP SETTINGS");
				SetServerAppSettings(serverResult.AppName, config.SelectedSite, config, serverResult.StoragePath,
					serverResult.SsoCommonSecret, installationResults, webConfigurationManager, relevantKeys);
				// Seeding uses the storage path recorded in the install result, after the settings
				// have been written.
				SeedDatabase(serverResult.StoragePath, config);

				logger.LogInfo($"{config.EnvironmentName} {FolderName}: CONFIGURED");

				return success;
			});
		}

		private void ConfigAppForQuartz(string applicationPoolName, IServerManager serverManager, string appName, ISite site)
		{
			// Keeps the pool running for scheduled jobs: it starts always running, and a zero idle
			// timeout and a zero periodic restart time turn off those recycles.
			var appPool = serverManager.GetAppPool(applicationPoolName);

			appPool.StartMode = StartMode.AlwaysRunning;
			appPool.ProcessModel.IdleTimeout = TimeSpan.Zero;
			appPool.Recycling.PeriodicRestart.Time = TimeSpan.Zero;

			// A restart time is added only when no schedule exists, so existing times are kept and
			// repeated runs add no duplicates.
			if (appPool.Recycling.PeriodicRestart.Schedule.Count == 0)
			{
				// Schedule a new restart for every day at 21.55.
				appPool.Recycling.PeriodicRestart.Schedule.Add(new TimeSpan(21, 55, 0));
			}

			// preloadEnabled makes IIS load the application when the pool starts rather than on
			// the first request.
			site.GetApplication(appName).SetAttributeValue("preloadEnabled", "True");
		}

		private void SeedDatabase(string storagePath, InstallConfig config)
		{
			// The data store lives in a "Data" folder under the environment storage path.
			var server = Path.Combine(storagePath, "Data");
			logger.LogDebug($"{config.EnvironmentName} {FolderName}: ADDING ADMIN USER");
			new Server.DataSource.FileBased.Crud.CrudSqliteDataSource(logger, server,
					Server.Vault.VaultContainerFactory.AllVaults(server),
					new Framework.DotNet.Storage.ForArchive())
				.SeedDatabase(
					Communication.DC.Administration.SharedUserProfile.InitialAdmin(config.AdminUsername,
						Cryptography.HashProvider.ComputeHash(config.AdminPassword)),
					Communication.DC.Administration.SharedLanguage.English());
		}

		private void SetServerAppSettings(string appName, ISite site, InstallConfig config, string storagePath,
			string ssoCommonSecret, Dictionary<PackageType, IInstallationResult> installationResults, 
			IWebConfigurationManager webConfigurationManager, IEnumerable<string> relevantKeys)
		{
			// flowServerAddress always ends with one slash: a base URL of "B/" and the app name
			// "Prod.Server" give "B/Prod.Server/". Two boolean values are lowercased, but
			// useDeviceManagement keeps "True"/"False".
			var appSettings = new Dictionary<string, string>
			{
				["flowServerAddress"] = config.ServerBaseUrl.TrimEnd('/') + "/" + appName + "/",
				["ssoCommonSecret"] = ssoCommonSecret,
				["verboseServerInfo"] = "True",
				["installationName"] = config.EnvironmentName,
				["userServerMachineName"] = config.UserServerMachineName,
				["helpEmailAddress"] = config.HelpEmail,
				["storagePath"] = storagePath,
				["useDeviceManagement"] = config.UseDeviceManagement.ToString(),
				["blockStudioIfOutsideLocalNet"] = config.BlockFlowStudioRequests.ToString().ToLower(),
				["blockStudioIfOutsideLocalNetExcept"] = config.BlockFlowStudioRequestsExcept,
                ["forceLogin"] = config.ForceLogin.ToString().ToLower(),
				["flowWebAuthenticator"] = GetWebAuthenticatorURL(config, appName),
			};

			// The key is added even when no Portal result exists, in which case its value is null.
			if(ShouldHaveFlowPortalAddress())
			{
				string portalURI = null;
				if (installationResults.TryGetValue(PackageType.Portal, out var result))
				{
					portalURI = result.ComponentUrl;
				}
				appSettings.Add("flowPortalAddress", portalURI);
			}

			var webConfig = webConfigurationManager.GetConfiguration(appName, site);
			// relevantKeys, a base-class field, is passed along with the values to SetAppSettings.
			webConfigurationManager.SetAppSettings(webConfig, appSettings, relevantKeys);
		}

		/// <summary>
		/// True for 6.8 through any later 6.x; false for 6.7 and for 7.0.
		/// </summary>
		private bool ShouldHaveFlowPortalAddress() => Major == 6 && Minor >= 8;
		/// <summary>
		/// True from 6.12 on, including every major version above 6; false for 6.11.
		/// </summary>
		private bool UsingQuartz() => Major > 6 || (Major == 6 && Minor >= 12);

		/// <summary>
		/// Does nothing outside the ShouldHaveFlowPortalAddress range. The variable portalAppName
		/// holds the server application's configuration, which is where the key is written.
		/// </summary>
		public void SetFlowPortalAddress(string portalURI, string serverAppName, ISite site)
		{
			if (ShouldHaveFlowPortalAddress())
			{
				var portalAppName = webConfigurationManager.GetConfiguration(serverAppName, site);
				webConfigurationManager.SetAppSetting(portalAppName, "flowPortalAddress", portalURI);
			}
		}

		public Task Uninstall(IServerManager serverManager, UninstallConfig uninstallConfig)
		{
			return Task.Run(async () =>
			{
				// Uninstall builds the path from AppBaseName, e.g. "/Prod.Server".
				var appPath = '/' + uninstallConfig.AppBaseName + ".Server";
				await UnInstall(uninstallConfig, serverManager, appPath, logger, FolderName);
			});
		}

		/// <summary>
		/// Rebuilds the result from the existing server appSettings. storagePath and
		/// ssoCommonSecret must be present, or the lookup fails.
		/// </summary>
		public IInstallationResult RecreateInstallationResult(ISite site, string applicationPath, string environmentName)
		{
			var serverSettings = site.GetSettings(applicationPath);
			var storagePath = serverSettings["storagePath"];
			var ssoCommonSecret = serverSettings["ssoCommonSecret"];

			var appName = applicationPath.TrimStart('/');
			var url = site.ComposeAppUrl(appName);

			return new ServerInstallationResult(appName, url, storagePath, ssoCommonSecret);
		}

		/// <summary>
		/// Also needs IIS Application Initialization, which the preloadEnabled setting in the
		/// Quartz setup depends on.
		/// </summary>
		public IEnumerable<Prerequisite> GetPrerequisites()
		{
			yield return new IisPrerequisite();
			yield return new AspNetPrerequisite();
			yield return new IisApplicationInit();
		}

		public IEnumerable<Type> Dependencies() => Enumerable.Empty<Type>();

		public override void ApplyConfiguration(string environmentName, ISite site, Dictionary<PackageType, IInstallationResult> installationResults)
		{
			base.ApplyConfiguration(environmentName, site, installationResults);

			// The portal address is updated only when a Portal result exists, so server-only
			// installs are left unchanged.
			if (installationResults.TryGetValue(PackageType.Portal, out var result))
			{
				SetFlowPortalAddress(result.ComponentUrl, installationResults[PackageType.Server].AppName, site);
			}
		}
	}
}
