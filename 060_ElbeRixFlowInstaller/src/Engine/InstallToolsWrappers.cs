/*
 * Implements IInstallTools as a thin instance layer over static helpers, handing each helper the
 * logger given at construction where it takes one. Most members forward directly.
 * GetInstalledComponents first reads the installed major and minor version from the server
 * assembly and then asks InstallTools to discover the components.
 * InstallAndStartServiceIfApplicable and CreateSite make small decisions of their own before
 * forwarding.
 */
using ElbeRix.Flow.Installer.Controls;
using ElbeRix.Flow.Installer.Engine.Components;
using ElbeRix.Flow.Installer.Engine.ServiceManager;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Helpers;
using ElbeRix.Flow.Server;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.WinForms.Wrappers;
using System;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Installer.Engine
{
    public class InstallToolsWrappers : IInstallTools
    {
        private readonly INcLogger _logger;

        public InstallToolsWrappers(INcLogger logger)
        {
            _logger = logger;
        }

        public BackupResult DoSafeBackup(string appPath, params string[] subFolders)
        {
            return FileIOHelper.DoSafeBackup(appPath, subFolders);
        }

        public Task<int> Export(string serverPath, string storagePath, string backupPath)
        {
            return ImportExportService.Export(_logger, serverPath, storagePath, backupPath);
        }

        public Task<int> Import(string serverPath, string storagePath, string backupPath)
        {
            return ImportExportService.Import(_logger, serverPath, storagePath, backupPath);
        }

        public void HardRestoreBackup(BackupResult result)
        {
            FileIOHelper.HardRestoreBackup(result);
        }
        public void InstallAndStartServiceIfApplicable(Containers.UpgradeConfig config, Action logAction)
        {
            var serviceComponent = new ServiceComponent(_logger);
            // The ServiceComponent instance is used only to check the instance version and to
            // supply its folder name; installation itself goes through the static InstallAndStart.
            // logAction runs only when the service applies, and it runs before installation
            // starts.
            if (serviceComponent.ValidForVersion(config.InstanceConfig.Version.Major,
                config.InstanceConfig.Version.Minor))
            {
                logAction();
                var serviceFolderPath = Path.Combine(config.AppPath, serviceComponent.FolderName);
                ServiceComponent.InstallAndStart(config.InstanceConfig.InstanceName,
                    serviceFolderPath);
            }
        }

        public void RestoreLicenseAndConfigFiles(BackupResult result, bool isServicePack,
            Version toVersion, Version fromVersion)
        {
            FileIOHelper.RestoreLicenseAndConfigFiles(_logger, result, isServicePack, toVersion, fromVersion);
        }

        public void Uninstall(string serviceName)
        {
            ServiceInstaller.Uninstall(serviceName);
        }


        /// <summary>
        /// This is an explicit interface implementation, so calls made through IInstallTools land
        /// here rather than on the public DoSafeBackup above; both forward to the same helper.
        /// </summary>
        BackupResult IInstallTools.DoSafeBackup(string appPath, params string[] subFolders)
        {
            return FileIOHelper.DoSafeBackup(appPath, subFolders);
        }

        /// <summary>
        /// Reachable only through IInstallTools; it wraps Task.Delay so that delays go through the
        /// interface.
        /// </summary>
        Task IInstallTools.TaskDelay(int delay)
        {
            return Task.Delay(delay);
        }

        public void UpdateServer(Containers.InstanceConfig config)
        {
            RegistryService.UpdateServer(config);
        }



        public void DeleteBackups(BackupResult result)
        {
            FileIOHelper.DeleteBackups(result);
        }

        public void AddDirectorySecurity(string fileName, string account, FileSystemRights rights, AccessControlType controlType)
        {
            InstallTools.AddDirectorySecurity(fileName, account, rights, controlType);
        }
        public System.Collections.Generic.IEnumerable<string> GetAppSettingsKeys(int majorVer, int minorVer, PackageType component)
        {
            return ComponentConstants.GetAppSettings(majorVer, minorVer, component);
        }

        /// <summary>
        /// Reads the installed version from the product version of the server assembly under
        /// Server\bin, which is ElbeRix.Flow.Server.dll built from the nameof parts; the file must
        /// exist.
        /// </summary>
        public Tuple<int, int> GetMajorMinorVersion(string appPath)
        {
            var fileVersionInfo = FileVersionInfo.GetVersionInfo(appPath + "\\Server\\bin\\" + nameof(ElbeRix) + "." + nameof(Flow) + "." + nameof(Server) + ".dll");
            return new Tuple<int, int>(fileVersionInfo.ProductMajorPart, fileVersionInfo.ProductMinorPart);
        }

        public System.Collections.Generic.IEnumerable<IComponentHandler> GetInstalledComponents(string appPath)
        {
            // The component versions come from the server assembly on disk, so Server\bin must
            // already hold that assembly before components can be listed.
            var version = GetMajorMinorVersion(appPath);

            return InstallTools.GetInstalledComponents(_logger, appPath, version.Item1, version.Item2);
        }

        public void CreateSite(IServerManager serverManager, MessageBoxWrapper messageBoxWrapper, string siteName, int port)
        {
            // On a system drive of C: this expands to C:\Inetpub\wwwroot\, and CreateDirectory
            // also creates any missing parent folders.
            var basePath = System.Environment.ExpandEnvironmentVariables(@"%SystemDrive%\Inetpub\wwwroot\");
            if (!Directory.Exists(basePath))
            {
                Directory.CreateDirectory(basePath);
            }

            // The site is only added to the manager's pending changes; CommitChanges applies it,
            // with the message box wrapper passed along.
            serverManager.AddSite(siteName, basePath, port);
            serverManager.CommitChanges(messageBoxWrapper);
        }

        public void CopyDirectory(string sourceDirectory, string destinationDirectory, bool copySubDirectories)
        {
            FileIOHelper.DirectoryCopy(sourceDirectory, destinationDirectory, copySubDirectories);
        }

        public void DeleteDirectory(string directory)
        {
            FileIOHelper.DeleteDirectoryHard(directory);
        }
    }
}
