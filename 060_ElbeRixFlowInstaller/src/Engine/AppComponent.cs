using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Installer.Engine.Components;
using ElbeRix.Flow.Installer.Engine.Components.Configurations;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Installer.Engine
{
    /// <summary>
    /// Base of the components installed as IIS applications: their names in IIS, the version and folder
    /// they are handled for, and the web.config settings kept over an upgrade.
    /// </summary>
    public abstract class AppComponent
    {
        protected readonly INcLogger logger;
        protected readonly IInstallTools installTools;
        protected readonly IWebConfigurationManager webConfigurationManager;
        protected Dictionary<string, string> extractedConfiguration = new Dictionary<string, string>();

        protected AppComponent(INcLogger logger, IInstallTools installTools, IWebConfigurationManager webConfigurationManager)
        {
            this.logger = logger;
            this.installTools = installTools;
            this.webConfigurationManager = webConfigurationManager;
        }

        public abstract string FolderName { get; }
        public abstract PackageType PackageType { get; }

        public int Major { get; private set; }
        public int Minor { get; private set; }

        /// <summary> The installation folder that holds the component folders. </summary>
        public string AppPath { get; private set; }

        /// <summary> The app settings of this component's web.config that belong to the installation (kept over an upgrade). </summary>
        protected IEnumerable<string> relevantKeys => installTools.GetAppSettingsKeys(Major, Minor, PackageType);

        public void SetVersion(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }

        public void SetAppPath(string appPath) => AppPath = appPath;

        /// <summary> The IIS application name: "My Env" and "Server" give "My.Env.Server". </summary>
        public static string GetIisAppName(string environmentName, string name) => environmentName.Replace(' ', '.') + "." + name;

        public static string GetAppVirtualPath(string environmentName, string folderName) => "/" + GetIisAppName(environmentName, folderName);

        /// <summary> This component's IIS application name beside the server application at applicationPath ("/My.Env.Server"). </summary>
        protected string GetComponentName(string applicationPath)
        {
            var serverName = applicationPath.Trim('/');
            return serverName.Substring(0, serverName.LastIndexOf('.')) + "." + FolderName;
        }

        public virtual bool ValidForVersion(int major, int minor) => true;

        public virtual bool PreUpgradeValidation(UpgradeResult upgradeResult, UpgradeConfig config, ISite site) => true;

        public virtual void ExtractConfiguration(string environmentName, ISite site)
        {
            extractedConfiguration = webConfigurationManager.GetAppSettings(GetIisAppName(environmentName, FolderName), site, relevantKeys);
        }

        public virtual void ApplyConfiguration(string environmentName, ISite site, Dictionary<PackageType, IInstallationResult> installationResults)
        {
            var configuration = webConfigurationManager.GetConfiguration(GetIisAppName(environmentName, FolderName), site);
            webConfigurationManager.SetAppSettings(configuration, extractedConfiguration, relevantKeys);
        }

        public virtual void ApplyIisConfiguration(IServerManager serverManager, ISite site, string environmentName)
        {
        }

        public virtual void ApplyBitConfiguration(Microsoft.Web.Administration.ApplicationPool appPool, Version version)
        {
        }

        /// <summary> Writes values[key] into the settings; a key the settings lack is added only when addIfMissing. </summary>
        protected void ApplyConfigVariable(string key, System.Configuration.KeyValueConfigurationCollection settings, Dictionary<string, string> values, bool addIfMissing)
        {
            if (!values.TryGetValue(key, out var value)) return;
            if (settings[key] != null) settings[key].Value = value;
            else if (addIfMissing) settings.Add(key, value);
        }

        /// <summary> Removes the component's IIS application and its application pool. </summary>
        protected Task UnInstall(UninstallConfig uninstallConfig, IServerManager serverManager, string appName, INcLogger logger, string name)
        {
            var site = uninstallConfig.Site;
            logger.LogInfo(uninstallConfig.InstanceConfig.InstanceName + " " + name + ": UNINSTALLING");
            var appPoolName = site.ApplicationPoolName(appName);
            site.RemoveApplication(appName);
            if (!string.IsNullOrEmpty(appPoolName) && serverManager.IsApplicationPoolNameInUse(appPoolName))
                serverManager.RemoveAppPool(appPoolName);
            logger.LogInfo(uninstallConfig.InstanceConfig.InstanceName + " " + name + ": UNINSTALLED");
            return Task.CompletedTask;
        }
    }
}
