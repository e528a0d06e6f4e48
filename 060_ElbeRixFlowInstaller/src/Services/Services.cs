/*
 * Wraps the installer's access to the system in small services: running PowerShell and cmd as
 * child processes, reading a site's port from IIS, deleting and backing up folders through
 * FileIOHelper, and locating and installing Portal2. In Portal2PackageInstallationService,
 * GetAndExtractNugetPackage puts a package's files in a folder and returns its version. Install
 * then copies that folder into the instance's Services directory and runs its Install.ps1 through
 * the script service. Services keep only what their constructors received.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Installer.Domain.Configuration;
using ElbeRix.Flow.Installer.Engine;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Helpers;
using Microsoft.Web.Administration;

namespace ElbeRix.Flow.Installer.Services
{
    /// <summary> Runs PowerShell scripts and cmd commands as processes; a failing one throws with its error output. </summary>
    public class ScriptService : IScriptService
    {
        /// <summary>
        /// Inner double quotes become \" so the command stays one quoted -Command argument;
        /// Write-Host "hi" is passed as "Write-Host \"hi\"".
        /// </summary>
        public void ExecutePowerShellScript(string command, bool shouldThrowExceptions = true) =>
            Run("powershell", "-NoProfile -NonInteractive -Command \"" + command.Replace("\"", "\\\"") + "\"", shouldThrowExceptions);

        public void ExecutePowerShellScript(string scriptPath, string scriptName, Dictionary<string, object> scriptParameters = null, bool shouldThrowExceptions = true)
        {
            // Each entry becomes -Name "value", with the value turned into text by interpolation:
            // {Port: 8080, Name: web} gives -Port "8080" -Name "web".
            var parameters = string.Join(" ", (scriptParameters ?? new Dictionary<string, object>()).Select(p => $"-{p.Key} \"{p.Value}\""));
            Run("powershell", $"-NoProfile -NonInteractive -ExecutionPolicy Bypass -File \"{Path.Combine(scriptPath, scriptName)}\" {parameters}", shouldThrowExceptions);
        }

        public void ExecuteCmdCommand(string command) => Run("cmd", "/c " + command, true);

        private static void Run(string fileName, string arguments, bool shouldThrowExceptions)
        {
            // With shouldThrowExceptions false, the filtered catch swallows any exception raised
            // here, including one from starting the process or from a nonzero exit.
            try
            {
                using (var process = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = false, RedirectStandardError = true, CreateNoWindow = true }))
                {
                    // Standard error is read to its end before waiting, so a child that writes a
                    // lot of error output cannot stall on a full pipe while this side waits for it
                    // to exit.
                    var error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    // A nonzero exit code becomes an exception that carries the captured error
                    // text.
                    if (process.ExitCode != 0) throw new Exception(error);
                }
            }
            catch (Exception) when (!shouldThrowExceptions)
            {
            }
        }
    }

    public class WebServerService : IWebServerService
    {
        /// <summary> The port of the site's first binding. </summary>
        public int GetPortByWebsiteName(string websiteName)
        {
            // The ServerManager is disposed after the lookup; First throws when the site has no
            // bindings.
            using (var serverManager = new ServerManager())
                return serverManager.Sites[websiteName].Bindings.First().EndPoint.Port;
        }
    }

    public class FileService : IFileService
    {
        public StreamReader StreamReader(string path) => new StreamReader(path);

        public void DeleteDirectory(string path) => FileIOHelper.DeleteDirectoryHard(path);
    }

    public class BackupService : IBackupService
    {
        /// <summary>
        /// Trailing separators are trimmed, so "C:\Apps\Portal2\" splits into parent "C:\Apps" and
        /// folder "Portal2", which DoSafeBackup then moves to a sibling "Portal2-backup_" folder
        /// stamped with the time.
        /// </summary>
        public BackupResult DoBackup(string appPath) => FileIOHelper.DoSafeBackup(Path.GetDirectoryName(appPath.TrimEnd('\\', '/')), Path.GetFileName(appPath.TrimEnd('\\', '/')));

        public void RestoreBackup(BackupResult backupResult) => FileIOHelper.HardRestoreBackup(backupResult);

        public void DeleteBackup(BackupResult backupResult) => FileIOHelper.DeleteBackups(backupResult);
    }

    /// <summary> Portal2's folders in an instance: &lt;directory&gt;\&lt;instance&gt;\Portal2 and its data in the instance's storage. </summary>
    public class Portal2ApplicationFolderService : IApplicationFolderService
    {
        private readonly InstanceConfig instanceConfig;

        public Portal2ApplicationFolderService(InstanceConfig instanceConfig)
        {
            this.instanceConfig = instanceConfig;
        }

        /// <summary>
        /// Lies under the user's temp folder and is named by the instance id in "N" format, so each
        /// id gets its own temporary folder.
        /// </summary>
        public string TemporaryInstallationFolder => Path.Combine(Path.GetTempPath(), "Portal2-" + instanceConfig.Id.ToString("N"));
        public string InstallationFolder => Path.Combine(instanceConfig.Directory, instanceConfig.InstanceName, "Portal2");
        public string StorageFolder => Path.Combine(instanceConfig.StorageDirectory, instanceConfig.InstanceName, "Portal2");
    }

    /// <summary>
    /// Fetches Portal2's packages and installs each: its files go to &lt;installation&gt;\Services\&lt;package&gt; and
    /// the package's Install.ps1 (when it has one) is run with the configuration's values.
    /// </summary>
    public class Portal2PackageInstallationService : IPackageInstallationService
    {
        private readonly IScriptService scriptService;
        private readonly IPackageService packageService;
        private readonly IInstallTools installTools;
        private readonly InstanceConfig instanceConfig;

        public Portal2PackageInstallationService(IScriptService scriptService, IPackageService packageService, IInstallTools installTools, InstanceConfig instanceConfig)
        {
            this.scriptService = scriptService;
            this.packageService = packageService;
            this.installTools = installTools;
            this.instanceConfig = instanceConfig;
        }

        public async Task<Version> GetAndExtractNugetPackage(PackageType packageType, string folderToExtract, IPackageWrapper packageWrapper = null)
        {
            // A supplied wrapper wins. Otherwise the latest package of the type is looked up, and
            // when there is none an ArgumentNullException names the missing type.
            var package = packageWrapper ?? packageService.GetLatestPackage(packageType)
                ?? throw new ArgumentNullException(nameof(packageWrapper), "No " + packageType + " package");
            if (!await package.DownloadAndExtract(folderToExtract))
                throw new Exception("Download of " + PackageService.AllPackages[packageType] + " failed");
            return package.Version;
        }

        public void Install(ConfigurationBase configuration, string packageName, string folderWithExtractedPackage)
        {
            var target = Path.Combine(configuration.InstallDirectory, "Services", packageName);
            installTools.CopyDirectory(folderWithExtractedPackage, target, true);
            // The script receives every public property of the configuration's runtime type as a
            // named parameter, so a derived configuration's extra properties reach it too.
            if (File.Exists(Path.Combine(target, "Install.ps1")))
                scriptService.ExecutePowerShellScript(target, "Install.ps1",
                    configuration.GetType().GetProperties().ToDictionary(p => p.Name, p => p.GetValue(configuration)));
        }
    }
}
