using ElbeRix.Flow.Installer.Engine;
using NuGet.Versioning;
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Installer
{
    /// <summary>
    /// The interface for wrapping the NuGet package
    /// </summary>
    public interface IPackageWrapper
    {
        /// <summary>
        /// The component type this package installs.
        /// </summary>
        PackageType PackageType { get; }

        /// <summary>
        /// The version of the package as a NuGet version
        /// <para>Version - major.minor.servicepack(-revision)</para>
        /// </summary>
        NuGetVersion PackageVersion { get; set; }
        /// <summary>
        /// The package version as a System.Version, the form used for the major/minor comparisons.
        /// </summary>
        Version Version { get; }

        /// <summary>
        /// The version of the package as a string
        /// </summary>
        string VersionString { get; }
        /// <summary>
        /// The offline package built in to the installer
        /// </summary>
        string OfflinePackage { get; }

        /// <summary>
        /// Download and extract the package
        /// </summary>
        /// <param name="path">The path where to extract the package contents</param>
        /// <returns>The task object to wait for the result</returns>
        Task<bool> DownloadAndExtract(string path);
    }
}
