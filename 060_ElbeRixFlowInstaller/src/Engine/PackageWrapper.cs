/*
 * Fetches one version of a component package and unpacks its content into a folder.
 * DownloadAndExtract first reads the whole .nupkg into memory, copied from OfflinePackage when
 * that is set or else fetched from the source in Settings.NugetServer by the id
 * PackageService.AllPackages gives for PackageType. It then hands the stream to NugetExtractor.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.Installer.Helpers;
using NuGet.Common;
using NuGet.Configuration;
using NuGet.Protocol.Core.Types;
using NuGet.Versioning;

namespace ElbeRix.Flow.Installer.Engine
{
    /// <summary>
    /// One version of a component package: a local .nupkg (OfflinePackage) or one on the package source
    /// (Settings.NugetServer), whose content DownloadAndExtract writes into a component folder.
    /// </summary>
    public class PackageWrapper : IPackageWrapper
    {
        public PackageWrapper(PackageType packageType, NuGetVersion version)
        {
            PackageType = packageType;
            PackageVersion = version;
        }

        public PackageType PackageType { get; }
        public NuGetVersion PackageVersion { get; set; }
        public Version Version => PackageVersion?.Version;
        /// <summary>
        /// Null when PackageVersion is null, and so is ToString; a version parsed from "1.2" reads
        /// "1.2.0".
        /// </summary>
        public virtual string VersionString => PackageVersion?.ToNormalizedString();
        public string OfflinePackage { get; set; }

        public override string ToString() => VersionString;

        public async Task<bool> DownloadAndExtract(string path)
        {
            var packageId = PackageService.AllPackages[PackageType];
            // The package is buffered whole so it can be rewound and opened as a zip archive.
            using (var stream = new MemoryStream())
            {
                if (OfflinePackage != null)
                {
                    using (var file = File.OpenRead(OfflinePackage))
                        await file.CopyToAsync(stream);
                }
                else
                {
                    // a relative folder is one in the working folder (NuGet finds no package by id in a relative source)
                    var server = Properties.Settings.Default.NugetServer;
                    var source = new SourceRepository(new PackageSource(Uri.TryCreate(server, UriKind.Absolute, out _) ? server : Path.GetFullPath(server)), Repository.Provider.GetCoreV3());
                    var findPackageById = await source.GetResourceAsync<FindPackageByIdResource>();
                    // NoCache fetches the package from the source rather than from a local HTTP
                    // cache.
                    using (var cache = new SourceCacheContext { NoCache = true })
                    {
                        // False here means the source lacks this id and version; no folder is
                        // created then.
                        if (!await findPackageById.CopyNupkgToStreamAsync(packageId, PackageVersion, stream, cache, NullLogger.Instance, CancellationToken.None))
                            return false;
                    }
                }

                // Rewinds after the copy, since the archive reads from the stream's current
                // position.
                stream.Position = 0;
                Directory.CreateDirectory(path);
                NugetExtractor.ExtractContents(path, stream, packageId);
                return true;
            }
        }
    }
}
