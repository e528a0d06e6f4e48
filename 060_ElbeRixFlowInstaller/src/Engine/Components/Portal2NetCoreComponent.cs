/*
 * Handles the Portal 2 package that has no folder, app pool or web.config of its own. Its Install
 * only sets config.InstallPortal2 to true and returns a result with an empty path. Every other
 * lifecycle member either does nothing or returns a fixed success value. It has a parameterless
 * constructor, so ComponentHandlerFactory creates it without a logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Web.Administration;
using ElbeRix.Flow.Installer.Engine.Components.InstallationResults;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;

namespace ElbeRix.Flow.Installer.Engine.Components;

/// <summary>
/// Contains install logic for Flow Portal 2.0
/// Requires 6.13 or later
/// </summary>
public class Portal2NetCoreComponent : IComponentHandler
{
    /// <summary>
    /// ComponentHandlerFactory.AllComponentHandlers sorts handlers by this value in ascending
    /// order.
    /// </summary>
    public int Priority => 9;

    public string Name => string.Empty;

    public string DisplayName => "Portal 2";

    /// <summary>
    /// Empty, so a case-insensitive folder-name lookup in ComponentHandlerFactory matches this
    /// handler only when the name asked for is empty.
    /// </summary>
    public string FolderName => string.Empty;

    public bool Required => false;

    public bool Inline => false;
    public bool HasAppPool => false;

    /// <summary>
    /// Dependencies() is always empty, so this is always false.
    /// </summary>
    public bool isDisabled => Dependencies().Any();

    public PackageType PackageType => PackageType.Portal2NetCore;

    public Task<IInstallationResult> Install(IServerManager serverManager, InstallConfig config, Action<(ApplicationPool, Version)> bitConfigurator)
    {
        return Task.Run<IInstallationResult>(() =>
        {
            // Marks Portal 2 for installation on the shared config object. The install itself is
            // left to whatever later reads InstallPortal2.
            config.InstallPortal2 = true;
            return new SimpleWebAppInstallationResult(DisplayName, string.Empty, PackageType);
        });
    }

    public Task<bool> Configure(IServerManager serverManager, InstallConfig config, Dictionary<PackageType, IInstallationResult> installationResults)
    {
        return Task.Run(() =>
        {
            return true;
        });
    }

    public Task Uninstall(IServerManager serverManager, UninstallConfig uninstallConfig)
    {
        // Nothing is removed. The returned task just completes after a 10 ms delay.
        return Task.Delay(10);
    }

    public IEnumerable<Prerequisite> GetPrerequisites()
    {
        yield break;
    }

    public IEnumerable<Type> Dependencies()
    {
        return Enumerable.Empty<Type>();
    }

    public void ExtractConfiguration(string environmentName, ISite site)
    {
    }

    public void ApplyConfiguration(string environmentName, ISite site, Dictionary<PackageType, IInstallationResult> installationResults)
    {
    }

    public bool PreUpgradeValidation(UpgradeResult upgradeResult, UpgradeConfig config, ISite site)
    {
        return true;
    }

    public void SetVersion(int major, int minor)
    {
        return;
    }

    public void SetAppPath(string appPath)
    {
        return;
    }

    public IInstallationResult RecreateInstallationResult(ISite site, string applicationPath, string environmentName)
    {
        // Gives the same result as Install, since there is no site path to recover.
        return new SimpleWebAppInstallationResult(DisplayName, string.Empty, PackageType);
    }

    public bool ValidForVersion(int major, int minor)
    {
        // True from 6.13 on: 6.12 gives false, 6.13 gives true, and 7.0 gives true because major >
        // 6.
        return major > 6 || (major == 6 && minor > 12);
    }

    public void ApplyIisConfiguration(IServerManager serverManager, ISite site, string environmentName)
    {
        return;
    }

    public void ApplyBitConfiguration(ApplicationPool appPool, Version version)
    {
        return;
    }
}
