/*
 * Declares access to NuGet packages grouped by PackageType. It can load a repository, list or
 * check versions, and fetch one package by exact version, by latest version or from a local file.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NuGet.Versioning;

namespace ElbeRix.Flow.Installer.Engine
{
    public interface IPackageService
    {
        Task<List<IPackageWrapper>> TryLoadRepository();
        IPackageWrapper GetPackage(PackageType package, NuGetVersion version);
        IPackageWrapper GetLocalPackage(PackageType packageType, string dialogFileName);
        bool CheckPackage(PackageType packageType, NuGetVersion version);
        IPackageWrapper GetLatestPackage(PackageType package);
        NuGetVersion GetLatestVersion(PackageType package);
        IEnumerable<NuGetVersion> GetPackageVersions(PackageType package);
    }
}
