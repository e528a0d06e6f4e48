/*
 * Lists product package versions from a NuGet V3 feed and resolves packages either from that
 * listing or from a local .nupkg file. TryLoadRepository must complete first, because it fills
 * _allPackages, which GetPackage, GetLatestPackage, GetLatestVersion, GetPackageVersions and
 * CheckPackage read. AllPackages maps each PackageType to its NuGet package id. That map is used
 * both to query the feed and to validate local files.
 */
using ElbeRix.Framework.Util;
using NuGet.Common;
using NuGet.Configuration;
using NuGet.Packaging;
using NuGet.Protocol.Core.Types;
using NuGet.Versioning;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Installer.Engine
{
    public class PackageService : IPackageService
    {
        #region Constants
        /// <summary>
        /// Portal2NetCore has no entry here, so it is never queried on the feed; CheckPackage
        /// handles it separately.
        /// </summary>
        public static readonly IReadOnlyDictionary<PackageType, string> AllPackages = new Dictionary<PackageType, string>
        {
            { PackageType.Server, "ElbeRix.Flow.Server"},
            { PackageType.Service, "ElbeRix.Flow.Server.WinService"},
            { PackageType.WebClient, "ElbeRix.Flow.Client.Web"},
            { PackageType.Portal, "ElbeRix.Portal.Web"},
            { PackageType.Authenticator, "ElbeRix.Flow.Client.Web.Authenticator"},
            { PackageType.Storage, "ElbeRix.Flow.Storage.Service"},
            { PackageType.Portal2, "ElbeRix.Portal.NP.Web"},
            { PackageType.Portal2Client, "ElbeRix.Flow.Client.Portal"},
            { PackageType.Portal2Frontend, "Elberix.Flow.Client.Portal2"},
            { PackageType.Portal2Backend, "Elberix.Flow.Client.Portal2.Web.Api"},
            { PackageType.Portal2SessionService, "Elberix.Flow.Client.Portal2.Session.Service"},
        };

        private readonly string _nugetRepositoryUrl = Properties.Settings.Default.NugetServer;

        #endregion

        #region Fields

        /// <summary>
        /// Holds every feed version of every mapped package, sorted ascending by version; it is
        /// null until TryLoadRepository succeeds.
        /// </summary>
        private List<IPackageWrapper> _allPackages;

        #endregion

        #region Methods


        public Task<List<IPackageWrapper>> TryLoadRepository()
        {
            return Task.Run(async () =>
            {
                using (var cache = new SourceCacheContext())
                {
                    // NoCache bypasses cached feed responses, so each load reflects the feed's
                    // current listing.
                    cache.NoCache = true;

                    var sourceRepo = new SourceRepository(new PackageSource(_nugetRepositoryUrl), Repository.Provider.GetCoreV3());

                    var versions = new ConcurrentBag<IPackageWrapper>();

                    try
                    {
                        var metadata = await sourceRepo.GetResourceAsync<MetadataResource>();
                        await AllPackages.ForEachAsync(async package =>
                        {
                            // GetVersions is asked for neither prerelease nor unlisted versions.
                            // Each returned version is wrapped with the PackageType key it was
                            // queried for.
                            foreach (var version in (await metadata.GetVersions(package.Value, false, false, cache, NullLogger.Instance, CancellationToken.None)).Select(version => new PackageWrapper(package.Key, version)))
                            {
                                // ConcurrentBag lets the async per-package callbacks add results
                                // without extra locking.
                                versions.Add(version);
                            }
                        });
                    }
                    catch
                    {
                        // Any failure while resolving the metadata resource or listing versions
                        // becomes this single Exception. _allPackages keeps its previous value
                        // because the assignment below is skipped.
                        throw new Exception("Remote connection to the installer resources is not available, check your internet connection & try again, will continue in offline mode.");
                    }

                    _allPackages = versions.OrderBy(v => v.PackageVersion).ToList();
                    // The full sorted list is kept for the other lookups, while the caller
                    // receives only Server versions, in ascending order.
                    return _allPackages.Where(p => p.PackageType == PackageType.Server).ToList();
                }
            });
        }

        public IPackageWrapper GetPackage(PackageType packageType, NuGetVersion version)
        {
            return _allPackages.Where(p => p.PackageType == packageType).FirstOrDefault(v => v.PackageVersion == version);
        }

        public IPackageWrapper GetLatestPackage(PackageType package)
        {
            var version = GetLatestVersion(package);
            return GetPackage(package, version);
        }

        public NuGetVersion GetLatestVersion(PackageType package)
        {
            // Returns null when the repository has not been loaded. Max also returns null for a
            // type with no listed versions, because NuGetVersion is a reference type.
            return _allPackages?.Where(p => p.PackageType == package).Max(p => p.PackageVersion);
        }

        public IEnumerable<NuGetVersion> GetPackageVersions(PackageType package)
        {
            return _allPackages?.Where(p => p.PackageType == package).Select(p => p.PackageVersion).ToArray();
        }

        public IPackageWrapper GetLocalPackage(PackageType packageType, string dialogFileName)
        {
            var (packageId, version) = GetPackageInfo(dialogFileName);

            // The nuspec id is compared case-insensitively with the expected id, so an id of
            // elberix.flow.server passes for PackageType.Server; any other id throws.
            if (!string.Equals(packageId, AllPackages[packageType], StringComparison.CurrentCultureIgnoreCase))
            {
                throw new InvalidDataException("Package is not a valid " + AllPackages[packageType] + " package.");
            }

            // The version is taken from the file itself, and OfflinePackage records the chosen
            // file's path on the wrapper.
            return new PackageWrapper(packageType, version) { OfflinePackage = dialogFileName };
        }

        public static (string packageId, NuGetVersion version) GetPackageInfo(string path)
        {
            // Only the nuspec inside the archive is read, and FileMode.Open requires the file to
            // exist.
            using (var fileStream = new FileStream(path, FileMode.Open))
            {
                using (var packageReader = new PackageArchiveReader(fileStream))
                {
                    var packageId = packageReader.NuspecReader.GetId();
                    var version = packageReader.NuspecReader.GetVersion();

                    return (packageId, version);
                }
            }
        }
        /// <summary>
        /// Checks if given package and version exist on NuGet.
        /// </summary>
        /// <param name="packageType"></param>
        /// <param name="version"></param>        
        /// <returns>True if exists on NuGet, otherwise false.</returns>        
        public bool CheckPackage(PackageType packageType, NuGetVersion version)
        {
            // Returns true without consulting the listing; every other type is matched on both
            // type and exact version.
            if (packageType == PackageType.Portal2NetCore) { return true; }
            return _allPackages.Any(x => x.PackageVersion == version && x.PackageType == packageType);
        }

        #endregion
    }
}
