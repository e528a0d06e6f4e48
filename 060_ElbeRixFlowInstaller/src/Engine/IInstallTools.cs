using Microsoft.Win32;
using ElbeRix.Flow.Installer.Engine.Components;
using ElbeRix.Flow.Installer.Engine.Containers;
using ElbeRix.Flow.Installer.Engine.Wrappers;
using ElbeRix.Flow.Installer.Helpers;
using NuGet.Versioning;
using ElbeRix.Framework.WinForms.Wrappers;
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Installer.Engine
{
	/// <summary>
	/// Different user defined actions
	/// </summary>
	public interface IInstallTools
	{

        /// <summary>
        ///  Returns Flow Components thats installed in the given <paramref name="appPath"/>
        /// </summary>
        /// <param name="appPath">Path to the directory which is containing the FLOW components</param>
        /// <returns>Flow Components</returns>
        IEnumerable<IComponentHandler> GetInstalledComponents(string appPath);
		/// <summary>
		/// Uninstalls the service based on the <paramref name="serviceName"/>
		/// </summary>
		/// <param name="serviceName">Name of the windows service to be removed</param>
		void Uninstall(string serviceName);

		/// <summary>
		/// Waits the task for given <paramref name="delay"/> specified in milliseconds
		/// </summary>
		/// <param name="delay">The delay in milliseconds</param>
		/// <returns></returns>
		Task TaskDelay(int delay);

		/// <summary>
		/// Exports the data of a server
		/// </summary>
		/// <param name="serverPath">The path to the server directory</param>
		/// <param name="storagePath">The path to the server storage directory</param>
		/// <param name="backupPath">The path where to copy the data of the server and components</param>
		/// <returns></returns>
		Task<int> Export(string serverPath, string storagePath, string backupPath);

		/// <summary>
		/// Imports the data into a server
		/// </summary>
		/// <param name="serverPath">The path to the server directory</param>
		/// <param name="storagePath">The path to the server storage directory</param>
		/// <param name="backupPath">The path to the data backup</param>
		/// <returns></returns>
		Task<int> Import(string serverPath, string storagePath, string backupPath);

		/// <summary>
		/// Calls update server method from FLOW Server Export subsystem
		/// </summary>
		/// <param name="config"></param>
		void UpdateServer(InstanceConfig config);

		/// <summary>
		/// Backups all files, which were installed/updated by the installer.
		/// </summary>
		/// <param name="appPath">Path to the directory which is containing the FLOW components</param>
		/// <param name="subFolders">Subfolders where backup should look for</param>
		/// <returns></returns>
		BackupResult DoSafeBackup(string appPath, params string[] subFolders);

		/// <summary>
		/// Installs and Starts the Flow Services which were uninstalled during the update
		/// </summary>
		/// <param name="config"></param>
		/// <param name="logAction">Log function</param>
		void InstallAndStartServiceIfApplicable(UpgradeConfig config, Action logAction);

		/// <summary>
		/// Restores Everything <paramref name="result"/> in case of hard revert
		/// </summary>
		/// <param name="result">The component belonging the backup result</param>
		void HardRestoreBackup(BackupResult result);

		/// <summary>
		/// Restore license and config files once we want to service pack/rev (and not full reinstall)
		/// </summary>
		/// <param name="result"></param>
		/// <param name="isServicePack"></param>
		/// <param name="toVersion"></param>
		/// <param name="fromVersion"></param>
		void RestoreLicenseAndConfigFiles(BackupResult result, bool isServicePack, Version toVersion, Version fromVersion);
		/// <summary>
		/// Deletes the backups based on given <paramref name="result"/>
		/// </summary>
		/// <param name="result"></param>
		void DeleteBackups(BackupResult result);

		/// <summary>
		/// Set correct security permissions for a folder (name & rights)
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="account"></param>
		/// <param name="rights"></param>
		/// <param name="controlType"></param>
		void AddDirectorySecurity(string fileName, string account, FileSystemRights rights, AccessControlType controlType);

		/// <summary>
		/// Returns the appSettings keys the installer manages for a component at the given major
		/// and minor version.
		/// </summary>
		IEnumerable<string> GetAppSettingsKeys(int majorVer, int minorVer, PackageType component);

		/// <summary>
		/// Reads the major and minor version of the component found at the given path, as (major,
		/// minor).
		/// </summary>
		Tuple<int, int> GetMajorMinorVersion(string path);

		/// <summary>
		/// Creates an IIS site with the given name and port through the supplied server manager,
		/// using the message box wrapper for user prompts.
		/// </summary>
		void CreateSite(IServerManager serverManager, MessageBoxWrapper messageBoxWrapper, string siteName, int port);

		/// <summary>
		/// When copySubDirectories is false, only the top-level files are copied.
		/// </summary>
		void CopyDirectory(string sourceDirectory, string destinationDirectory, bool copySubDirectories);

		/// <summary>
		/// Removes the directory at the given path.
		/// </summary>
		void DeleteDirectory(string directory);

	}
}
