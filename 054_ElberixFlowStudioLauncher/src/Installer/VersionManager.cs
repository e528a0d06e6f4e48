/*
 * Keeps track of the 6.x studio installs under an apps directory, keyed by minor number and saved
 * in installed.json. ReadInstalled loads that file, drops entries whose studio.exe is gone and
 * rebuilds the Versions tuples. Install and Upgrade fetch a package from the NuGet feed named in
 * app settings, while InstallLocal reads a local file. All three pass the stream to
 * ExtractPackage, which unpacks it, carries CustomConnectors forward, updates both maps and saves.
 * Most public methods load configs lazily; the download path reads the package version from
 * Versions Item1, which ReadInstalled leaves null, so it must be set through the public property
 * first.
 */
using Newtonsoft.Json;
using Elberix.Flow.Studio.Launcher.Utilities;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.DotNet.Log;
using NuGet.Common;
using NuGet.Configuration;
using NuGet.Protocol.Core.Types;
using NuGet.Versioning;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Elberix.Flow.Studio.Launcher.Installer
{
    public class VersionManager
    {
        private readonly INcLogger logger = new Log4NetLogger();
        private readonly string appsDirectory;
        private readonly Func<Version, bool> isStudioVersionOpened;

        /// <summary>
        /// Keyed by minor number. Item1 is the package version to download, Item2 is the installed
        /// version, and Item3 is the highest known version, which IsLatestVersionInstalled compares
        /// against.
        /// </summary>
        public Dictionary<int, (NuGetVersion?, Version?, Version?)> Versions { get; set; } = new();

        const string STUDIO_EXE = "studio.exe";
        const string CUSTOM_CONNECTORS_FOLDER_NAME = "CustomConnectors";
        /// <summary>
        /// Null until ReadInstalled runs; it mirrors installed.json, keyed by minor number.
        /// </summary>
        private Dictionary<int, InstalledVersion>? configs;

        public VersionManager(string appsDirectory, Func<Version, bool> isStudioVersionOpened)
        {
            this.appsDirectory = appsDirectory;
            this.isStudioVersionOpened = isStudioVersionOpened;
        }

        private string ConfigPath => Path.Combine(appsDirectory, "installed.json");

        public List<InstalledVersion> ReadInstalled()
        {
            logger.LogDebug("Reading config");
            var configJson = ConfigPath;
            var wcValid = true;
            // A missing file gives an empty map; a file holding "null" deserializes to null and
            // also ends up as an empty map through the fallback.
            var vals = (File.Exists(configJson) ? JsonConvert.DeserializeObject<Dictionary<int, InstalledVersion>>(File.ReadAllText(configJson)) : null)
                ?? new Dictionary<int, InstalledVersion>();

            // Versions is rebuilt from scratch here, so any package data set on it earlier is
            // lost.
            Versions = new();
            foreach (var version in vals.ToArray())
            {
                // Directory is stored relative to appsDirectory, so an entry counts only while
                // studio.exe still exists at appsDirectory/Directory/studio.exe.
                if (!File.Exists(Path.Combine(appsDirectory, version.Value.Directory, STUDIO_EXE)))
                {
                    vals.Remove(version.Key);
                    wcValid = false;
                }

                var regex = new Regex(@"((\d+\.){3}\d+)", RegexOptions.IgnoreCase);
                var s = regex.Match(version.Value.Version).Value;
                var v = Version.Parse(s);
                Versions.Add(version.Key, (null, v, null));
            }

            configs = vals;
            // The file is rewritten only when entries were pruned. configs is already set at this
            // point, so SaveInstalled does not call back into ReadInstalled.
            if (!wcValid)
            {
                SaveInstalled();
            }

            return configs.Values.ToList();
        }

        public void SaveInstalled()
        {
            if (configs == null)
            {
                ReadInstalled();
            }

            logger.LogDebug("Saving config");
            File.WriteAllText(ConfigPath, JsonConvert.SerializeObject(configs));
        }

        public bool IsInstalled(Version version)
        {
            if (configs == null)
            {
                ReadInstalled();
            }

            // Only major 6 counts, so 6.12.x.x checks key 12 and 7.12 is always false.
            return version.Major == 6 && configs.ContainsKey(version.Minor);
        }

        public bool IsLatestVersionInstalled(Version installedVersion)
        {
            var (_, installed, nugetVersion) = GetVersionInfo(installedVersion);

            // With no known latest version, the install is reported as up to date.
            if (nugetVersion == null)
            {
                return true;
            }

            return installed.Major == nugetVersion.Major
                && installed.Minor == nugetVersion.Minor
                && installed.Build >= nugetVersion.Build
                && installed.Revision >= nugetVersion.Revision;
        }

        /// <summary>
        /// A minor number with no row gives three nulls, not an exception.
        /// </summary>
        private (NuGetVersion?, Version?, Version?) GetVersionInfo(Version version) => Versions.TryGetValue(version.Minor, out var val) ? val : (null, null, null);

        public string StudioPath(Version version)
        {
            if (configs == null)
            {
                ReadInstalled();
            }

            // Returns an empty string rather than null when the version is not installed.
            return IsInstalled(version) ? Path.Combine(appsDirectory, configs![version.Minor].Directory, STUDIO_EXE) : string.Empty;
        }

        public bool IsStudioVersionOpened(Version version)
        {
            // A null callback reads as "not opened".
            return (isStudioVersionOpened?.Invoke(version)).GetValueOrDefault();
        }

        internal async Task Install(Version version)
        {
            if (configs == null)
            {
                ReadInstalled();
            }

            await DownloadAndExtractPackage(version);
        }

        private async Task DownloadAndExtractPackage(Version version)
        {
            var packageVersionInfo = Versions[version.Minor].Item1;
            // NoCache makes the feed be queried again instead of reusing cached results.
            using var cache = new SourceCacheContext { NoCache = true };
            var packageSource = NugetSource.FromAddress(ConfigurationManager.AppSettings["NugetAddress"]);
            var sourceRepository = new SourceRepository(packageSource, Repository.Provider.GetCoreV3());
            var downloadResource = await sourceRepository.GetResourceAsync<FindPackageByIdResource>(CancellationToken.None);
            using var packageStream = new MemoryStream();

            // The package id is fixed; only the version taken from Versions Item1 varies.
            await downloadResource.CopyNupkgToStreamAsync(
                "ElbeRix.Flow.Designer",
                new NuGetVersion(packageVersionInfo),
                packageStream,
                cache,
                NullLogger.Instance,
                CancellationToken.None);

            // The copy leaves the position at the end, so it is rewound before extraction reads
            // the stream.
            packageStream.Position = 0;

            ExtractPackage(packageVersionInfo, packageStream);
        }

        /// <summary>
        /// This does not load configs itself; ExtractPackage dereferences configs, so ReadInstalled
        /// must have run earlier. Installing 6.12.2 over an installed 6.12.5 asks for confirmation,
        /// and No aborts without touching files.
        /// </summary>
        public void InstallLocal(string? file, NuGetVersion? packageVersionInfo)
        {
            var version = packageVersionInfo.Version;
            var (_, installed, _) = GetVersionInfo(version);
            if (installed != null && installed > version)
            {
                var res = MessageBox.Show($"You are trying to install version 6.{version.Minor}.{version.Build}. It is older than installed 6.{installed.Minor}.{installed.Build}. Do you want to continue?", "Installing older version", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (res == DialogResult.No)
                {
                    return;
                }
            }

            // FileMode.Open throws if the file does not exist.
            using var fileStream = new FileStream(file, FileMode.Open);

            ExtractPackage(packageVersionInfo, fileStream);
        }

        private void ExtractPackage(NuGetVersion packageVersionInfo, Stream stream)
        {
            // The folder is named Major.Minor, for example "6.12". It is stored as a relative path
            // in configs.
            var targetDir = $"{packageVersionInfo.Major}.{packageVersionInfo.Minor}";
            var yearDir = System.IO.Path.Combine(appsDirectory, targetDir);
            var version = packageVersionInfo.Version;

            NugetExtractor.ExtractContents(yearDir, stream, "ElbeRix.Flow.Designer");
            // This runs before the current minor is recorded; the older-key search excludes the
            // current key anyway.
            CopyOldCustomConnectors(yearDir, version);

            configs![version.Minor] = new InstalledVersion { Directory = targetDir, Version = version.ToString() };

            // Item3 keeps the highest version seen. Installing 6.12.3 when Item3 is 6.12.5 sets
            // Item2 to 6.12.3 but leaves Item3 at 6.12.5.
            if (!Versions.ContainsKey(version.Minor) || Versions[version.Minor].Item3 == null || Versions[version.Minor].Item3 <= version)
            {
                Versions[version.Minor] = (packageVersionInfo, version, version);
            }
            else
            {
                Versions[version.Minor] = (packageVersionInfo, version, Versions[version.Minor].Item3);
            }

            SaveInstalled();
        }
        private void CopyOldCustomConnectors(string targetDir, Version version)
        {
            logger.LogInfo("Checking for old custom connectors...");

            // grab all known versions and find greatest one less than version.Minor
            var oldMinorVersion = Versions.Keys.OrderByDescending(k => k).FirstOrDefault(k => k < version.Minor);
            // With keys {10, 12, 14}, installing minor 13 picks 12. FirstOrDefault on ints yields
            // 0 when nothing is smaller, so a key of 0 is also treated as absent.
            if (oldMinorVersion == 0)
            {
                // that means there is no older version, which means there is no CustomConnectors folder to copy
                return;
            }

            logger.LogInfo($"Checking for custom connectors in version {version.Major}.{oldMinorVersion}");

            // The source path is built from the new folder's parent, which resolves to
            // appsDirectory/6.12/CustomConnectors for minor 12.
            var oldVersionDir = System.IO.Path.Combine(targetDir, "..", $"{version.Major}.{oldMinorVersion}", CUSTOM_CONNECTORS_FOLDER_NAME);
            var currentVersionDir = System.IO.Path.Combine(targetDir, CUSTOM_CONNECTORS_FOLDER_NAME);

            // The copy happens only when the new install has no connector folder of its own, so
            // existing connectors are never overwritten.
            if (Directory.Exists(oldVersionDir) && !Directory.Exists(currentVersionDir))
            {
                logger.LogInfo($"Found old custom connectors in folder '{oldVersionDir}', copy to '{currentVersionDir}'");
                DirectoryCopy(oldVersionDir, currentVersionDir);
            }
        }

        /// <summary>
        /// Copies top-level files only; subfolders are not copied. CopyTo is called without
        /// overwrite and throws if a file already exists at the target.
        /// </summary>
        private static void DirectoryCopy(string sourceDirName, string destDirName)
        {
            var dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException($"Source directory does not exist or could not be found: {sourceDirName}");
            }

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get files in the directory and copy them to the new location.
            var files = dir.GetFiles();

            foreach (var file in files)
            {
                string tempPath = Path.Combine(destDirName, file.Name);
                file.CopyTo(tempPath, false);
            }
        }

        private void RemoveFiles(Version version, bool removeCustomConnectors)
        {
            if (configs == null)
            {
                ReadInstalled();
            }

            var dir = configs![version.Minor].Directory;
            var yearDir = System.IO.Path.Combine(appsDirectory, dir);
            var exePath = StudioPath(version);

            // The per-user config file is deleted first, so the non-recursive Directory.Delete
            // finds its folder empty. Any other file left there makes that delete throw.
            var userConfigPath = LocalApplicationData.GetExeLocalAppDataUserConfigPath(exePath);
            var folderPath = Path.GetDirectoryName(userConfigPath);
            if (File.Exists(userConfigPath) && !string.IsNullOrEmpty(folderPath))
            {
                File.Delete(userConfigPath);
                Directory.Delete(folderPath);
            }

            logger.LogDebug("Removing studio.exe");
            // studio.exe goes first, so an interrupted removal leaves an entry that ReadInstalled
            // will prune.
            File.Delete(exePath);

            logger.LogDebug("Removing rest of the files");
            RemoveFilesAndFolders(removeCustomConnectors, yearDir);
        }

        /// <summary>
        /// Subfolders are removed first, then top-level files; the version folder itself stays in
        /// place.
        /// </summary>
        private void RemoveFilesAndFolders(bool removeCustomConnectors, string path)
        {
            logger.LogDebug("Removing folders");
            var foldersForRemoval = GetFoldersThatShouldBeRemoved(path, removeCustomConnectors);
            foreach (var directory in foldersForRemoval)
            {
                Directory.Delete(directory, true);
            }

            logger.LogDebug("Removing files");
            foreach (var file in Directory.EnumerateFiles(path))
            {
                File.Delete(file);
            }
        }

        private IEnumerable<string> GetFoldersThatShouldBeRemoved(string path, bool removeCustomConnectors)
        {
            if (removeCustomConnectors)
            {
                return Directory.EnumerateDirectories(path);
            }
            else
            {
                logger.LogDebug("Skipping folder 'CustomConnectors'");
                // The name check ignores case and matches any folder whose name ends with
                // CustomConnectors.
                return Directory.EnumerateDirectories(path)
                .Where(d => !d.TrimEnd('/')
                .EndsWith(CUSTOM_CONNECTORS_FOLDER_NAME, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        internal void Uninstall(Version version, bool hasNugetConnection)
        {
            logger
                .LogDebug($"Uninstalling 6.{version.Minor}");
            // Uninstall always removes custom connectors, because it passes true.
            RemoveFiles(version, true);
            configs!.Remove(version.Minor);
            var env = Versions[version.Minor];
            // With a NuGet connection, the row keeps its package and latest versions with Item2
            // cleared, so the version can still be offered. Offline, the row is dropped.
            if (hasNugetConnection)
            {
                Versions[version.Minor] = (env.Item1, null, env.Item3);
            }
            else
            {
                Versions.Remove(version.Minor);
            }

            SaveInstalled();
        }

        internal async Task Upgrade(Version version)
        {
            logger.LogDebug($"Upgrading 6.{version.Minor}");
            // The package version comes from Versions Item1 and must be set before the call, as on
            // the Install path.
            var package = Versions[version.Minor].Item1;
            var nugetVersion = package.Version;

            logger.LogDebug("Installing files");
            await DownloadAndExtractPackage(version);
            // ExtractPackage already records the extracted version. Here Item2 and Item3 are both
            // set to the package version, replacing any higher Item3 that ExtractPackage kept.
            configs![version.Minor].Version = package.Version.ToString();
            Versions[version.Minor] = (package, nugetVersion, nugetVersion);
            SaveInstalled();
        }
    }
}
