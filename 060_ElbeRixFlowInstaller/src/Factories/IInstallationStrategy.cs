/*
 * Declares one installation approach: checking whether it is installed or has a newer version,
 * installing with a server URL and an external URL, and uninstalling. GetPackages turns requested
 * NuGet versions per PackageType into the package map that Install takes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Installer.Domain.Configuration;
using ElbeRix.Flow.Installer.Engine;
using NuGet.Versioning;

namespace ElbeRix.Flow.Installer.Factories
{
    public interface IInstallationStrategy
    {
        bool HasNewerVersion(Version currentVersion = null);
        bool IsInstalled();
        ConfigurationBase GetConfiguration();
        Task Install(string flowServerUrl, string externalUrl, Dictionary<PackageType, IPackageWrapper> packages = null, bool enableSso = false);
        Dictionary<PackageType, IPackageWrapper> GetPackages(Dictionary<PackageType, NuGetVersion> versions);
        void UnInstall();
    }
}
