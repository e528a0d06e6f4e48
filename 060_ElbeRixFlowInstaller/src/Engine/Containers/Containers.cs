/*
 * Holds the data carried between the installer's forms and its install service. InstallConfig
 * describes a new installation and InstanceConfig describes one recorded instance. UninstallConfig
 * and UpgradeConfig wrap an InstanceConfig with details for their operation, and InstallResult and
 * UpgradeResult report the outcome. The only logic is the UserServerMachineName alias.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Installer.Engine.Wrappers;

namespace ElbeRix.Flow.Installer.Engine.Containers
{
    /// <summary> What a new installation is made from: the chosen site, folders and packages. </summary>
    public class InstallConfig
    {
        public string EnvironmentName { get; set; }
        public string ApplicationPath { get; set; }
        public string StoragePath { get; set; }
        public string ServerBaseUrl { get; set; }
        /// <summary>
        /// InstallFormView sets a fresh GUID in "N" format, which is 32 hex digits without dashes,
        /// and the authenticator copies the server's secret into its web.config.
        /// </summary>
        public string SsoCommonSecret { get; set; }
        /// <summary>
        /// Comes from the wizard's "Install Portal 2 afterwards" check box.
        /// </summary>
        public bool InstallPortal2 { get; set; }
        /// <summary> The machine the server runs on, as users reach it (Step3's server name). </summary>
        public string ServerName { get; set; }
        /// <summary>
        /// A read-only alias: it always returns ServerName and has no value of its own.
        /// </summary>
        public string UserServerMachineName => ServerName;
        public string HelpEmail { get; set; }
        public string AdminUsername { get; set; }
        public string AdminPassword { get; set; }
        public bool UseDeviceManagement { get; set; }
        public bool ForceLogin { get; set; }
        public bool BlockFlowStudioRequests { get; set; }
        public string BlockFlowStudioRequestsExcept { get; set; }
        public ISite SelectedSite { get; set; }
        /// <summary>
        /// InstallFormView fills only the Server entry.
        /// </summary>
        public Dictionary<PackageType, IPackageWrapper> Packages { get; set; }
    }

    /// <summary> One installed instance as the registry records it. </summary>
    public class InstanceConfig
    {
        public Guid Id { get; set; }
        public string InstanceName { get; set; }
        public string SiteName { get; set; }
        /// <summary>
        /// Used as an IIS virtual path: the Portal2 control trims its slashes to get the
        /// application name.
        /// </summary>
        public string ApplicationPath { get; set; }
        public string ServerBaseUrl { get; set; }
        public string Directory { get; set; }
        public string StorageDirectory { get; set; }
        public Version Version { get; set; }
        /// <summary>
        /// Kept separately from Version, since Portal 2 is installed on its own after the instance.
        /// </summary>
        public Version Portal2Version { get; set; }
    }

    public class UninstallConfig
    {
        public InstanceConfig InstanceConfig { get; set; }
        public bool RemoveData { get; set; }
        public ISite Site { get; set; }
        public string AppBaseName { get; set; }
    }

    public class UpgradeConfig
    {
        public InstanceConfig InstanceConfig { get; set; }
        public string AppPath { get; set; }
        public string StoragePath { get; set; }
        public Dictionary<PackageType, IPackageWrapper> Packages { get; set; }
    }

    public class InstallResult
    {
        public string Url { get; set; }
        public bool ManualRights { get; set; }
        public bool InstallPortal2 { get; set; }
        public InstanceConfig InstanceConfig { get; set; }
    }

    public class UpgradeResult
    {
        public bool ManualRights { get; set; }
        /// <summary>
        /// ValidationMessage goes with ValidationError; the other flags each mark one failed
        /// upgrade phase.
        /// </summary>
        public bool ValidationError { get; set; }
        public string ValidationMessage { get; set; }
        public bool BackupError { get; set; }
        public bool BackupClearError { get; set; }
        public bool ImportError { get; set; }
    }
}
