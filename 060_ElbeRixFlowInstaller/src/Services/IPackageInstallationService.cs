/*
 * Declares fetching and extracting a NuGet package by PackageType, which returns a version.
 * Install then works from the extracted folder with a configuration.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Installer.Domain.Configuration;
using ElbeRix.Flow.Installer.Engine;

namespace ElbeRix.Flow.Installer.Services
{
    public interface IPackageInstallationService
    {
        Task<Version> GetAndExtractNugetPackage(PackageType packageType, string folderToExtract, IPackageWrapper packageWrapper = null);
        void Install(ConfigurationBase configuration, string packageName, string folderWithExtractedPackage);
    }
}
