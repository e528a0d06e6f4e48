using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Installer.Helpers
{
    /// <summary> A backup of component folders: each original folder and the folder it was moved to. </summary>
    public class BackupResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public Dictionary<string, string> BackupPaths { get; } = new Dictionary<string, string>();
    }

    public static class FileIOHelper
    {
        /// <summary> Files that carry an installation's own settings and licence; they survive an upgrade. </summary>
        private static readonly string[] LicenseAndConfigPatterns = { "*.config", "*.lic", "*.license" };

        /// <summary>
        /// Moves each sub folder of appPath aside (to "&lt;folder&gt;-backup_&lt;date&gt;"); on a failure the folders
        /// already moved are put back and the result tells why.
        /// </summary>
        public static BackupResult DoSafeBackup(string appPath, params string[] subFolders)
        {
            var result = new BackupResult();
            try
            {
                foreach (var folder in subFolders)
                {
                    var source = Path.Combine(appPath, folder);
                    if (!Directory.Exists(source)) continue;
                    var target = source + "-backup_" + DateTime.Now.ToString("yyyyMMddHHmmss");
                    Directory.Move(source, target);
                    result.BackupPaths[source] = target;
                }
                result.Success = true;
            }
            catch (Exception e)
            {
                HardRestoreBackup(result);
                result.BackupPaths.Clear();
                result.Message = e.Message;
            }
            return result;
        }

        /// <summary> Puts every backed-up folder back in place of whatever stands there now. </summary>
        public static void HardRestoreBackup(BackupResult result)
        {
            foreach (var pair in result.BackupPaths)
            {
                if (Directory.Exists(pair.Key)) DeleteDirectoryHard(pair.Key);
                Directory.Move(pair.Value, pair.Key);
            }
        }

        public static void RestoreLicenseAndConfigFiles(INcLogger logger, BackupResult result, bool isServicePack, Version toVersion, Version fromVersion)
        {
            foreach (var pair in result.BackupPaths)
            foreach (var file in LicenseAndConfigPatterns.SelectMany(p => Directory.EnumerateFiles(pair.Value, p, SearchOption.AllDirectories)))
            {
                var target = pair.Key + file.Substring(pair.Value.Length);
                logger.LogInfo("Restore " + target);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }

        public static void DeleteBackups(BackupResult result)
        {
            foreach (var backup in result.BackupPaths.Values.Where(Directory.Exists))
                DeleteDirectoryHard(backup);
        }

        public static void DirectoryCopy(string sourceDirectory, string destinationDirectory, bool copySubDirectories)
        {
            if (!Directory.Exists(sourceDirectory)) return;
            Directory.CreateDirectory(destinationDirectory);
            foreach (var file in Directory.GetFiles(sourceDirectory))
                File.Copy(file, Path.Combine(destinationDirectory, Path.GetFileName(file)), true);
            if (copySubDirectories)
                foreach (var dir in Directory.GetDirectories(sourceDirectory))
                    DirectoryCopy(dir, Path.Combine(destinationDirectory, Path.GetFileName(dir)), true);
        }

        /// <summary> Deletes a folder with all it holds, read-only files included. </summary>
        public static void DeleteDirectoryHard(string directory)
        {
            foreach (var file in Directory.GetFiles(directory, "*", SearchOption.AllDirectories))
                File.SetAttributes(file, FileAttributes.Normal);
            Directory.Delete(directory, true);
        }

        /// <summary> True when path2 lies in (or is) path1. </summary>
        public static bool Nr2StartsWithNr1(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1) || string.IsNullOrEmpty(path2)) return false;
            string Normal(string p) => Path.GetFullPath(p).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            return Normal(path2).StartsWith(Normal(path1), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary> The storage may be removed when it lies in none of the component folders. </summary>
        public static bool SafeToRemove(string storagePath, string installationPath, params string[] componentFolders) =>
            componentFolders.All(f => !Nr2StartsWithNr1(Path.Combine(installationPath, f), storagePath));

        public static bool AbsolutePath(string path) => !string.IsNullOrEmpty(path) && Path.IsPathRooted(path);
    }
}
