/*
 * Declares one installable component: its identity, ordering and flags, and the steps it runs
 * against IIS through IServerManager and ISite. Install takes an install config and a callback for
 * an application pool and version pair. Configure and ApplyConfiguration both receive every
 * component's installation results keyed by PackageType. ExtractConfiguration and
 * ApplyConfiguration both take an environment name and a site.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Web.Administration;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;

namespace ElbeRix.Flow.Installer.Engine.Components
{
    public interface IComponentHandler
    {
        int Priority { get; }
        string Name { get; }
        string DisplayName { get; }
        string FolderName { get; }
        bool Required { get; }
        bool Inline { get; }
        bool HasAppPool { get; }
        bool isDisabled { get; }
        PackageType PackageType { get; }

        /// <summary>
        /// bitConfigurator receives the same pool-and-version pair that ApplyBitConfiguration
        /// takes.
        /// </summary>
        Task<IInstallationResult> Install(IServerManager serverManager, InstallConfig config, Action<(ApplicationPool, Version)> bitConfigurator);
        Task<bool> Configure(IServerManager serverManager, InstallConfig config, Dictionary<PackageType, IInstallationResult> installationResults);
        Task Uninstall(IServerManager serverManager, UninstallConfig uninstallConfig);
        IEnumerable<Prerequisite> GetPrerequisites();
        /// <summary>
        /// Dependencies are returned as Type objects, not PackageType values.
        /// </summary>
        IEnumerable<Type> Dependencies();
        void ExtractConfiguration(string environmentName, ISite site);
        void ApplyConfiguration(string environmentName, ISite site, Dictionary<PackageType, IInstallationResult> installationResults);
        bool PreUpgradeValidation(UpgradeResult upgradeResult, UpgradeConfig config, ISite site);
        void SetVersion(int major, int minor);
        void SetAppPath(string appPath);
        IInstallationResult RecreateInstallationResult(ISite site, string applicationPath, string environmentName);
        bool ValidForVersion(int major, int minor);
        void ApplyIisConfiguration(IServerManager serverManager, ISite site, string environmentName);
        void ApplyBitConfiguration(ApplicationPool appPool, Version version);
    }
}
