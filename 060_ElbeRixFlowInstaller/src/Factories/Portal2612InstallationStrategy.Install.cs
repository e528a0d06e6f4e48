using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Installer.Engine;
using NuGet.Versioning;

namespace ElbeRix.Flow.Installer.Factories
{
    /// <summary>
    /// The Portal2 of 6.12 and before (its Portal2 and Portal2Client components) is only found, read and
    /// removed; Portal2InstallationStrategy installs its successor, so this layout is not installed anew.
    /// </summary>
    public partial class Portal2612InstallationStrategy
    {
        public bool HasNewerVersion(Version currentVersion = null) => false;

        public Task Install(string flowServerUrl, string externalUrl, Dictionary<PackageType, IPackageWrapper> packages = null, bool enableSso = false) =>
            throw new NotSupportedException("The Portal2 of 6.12 is no longer installed");

        public Dictionary<PackageType, IPackageWrapper> GetPackages(Dictionary<PackageType, NuGetVersion> versions) =>
            throw new NotSupportedException("The Portal2 of 6.12 is no longer installed");
    }
}
