/*
 * Classifies a version change and carries out install-time filesystem, component and IIS tasks
 * through independent static helpers that share no state. CompareVersions turns a current/new
 * version pair into an UpgradeType, and the two arrays group those outcomes.
 * GetInstalledComponents finds component handlers among the subfolders of an application directory
 * and prepares each one with the version and path. AddDirectorySecurity and RemoveApplicationPool
 * each make a single change, to a directory ACL or to a ServerManager's pools.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using ElbeRix.Flow.Installer.Controls;
using ElbeRix.Flow.Installer.Engine.Components;
using Microsoft.Web.Administration;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Installer.Engine
{
    public class InstallTools
    {
        #region Constants

        /// <summary>
        /// Groups the CompareVersions outcomes that differ only in Build or Revision, in either
        /// direction; SupportedUpgradeTypes below holds only a forward Minor change.
        /// </summary>
        public static readonly UpgradeType[] SupportedServicePackUpgradeTypes = new[] { UpgradeType.ServicePack, UpgradeType.ServicePackRevision, UpgradeType.ServicePackDowngrade, UpgradeType.ServicePackRevisionDowngrade };
        public static readonly UpgradeType[] SupportedUpgradeTypes = new[] { UpgradeType.Minor };

        #endregion

        #region Methods

        /// <summary>
        /// Compares current version and new version and returns upgrade type.
        /// </summary>
        /// <param name="currentVersion"></param>
        /// <param name="newVersion"></param>
        /// <returns></returns>
        public static UpgradeType CompareVersions(Version currentVersion, Version newVersion)
        {
            if (newVersion.Major != currentVersion.Major)
            {

                return newVersion.Major > currentVersion.Major ? UpgradeType.Major : UpgradeType.MajorDowngrade;
            }



            if (newVersion.Minor != currentVersion.Minor)
            {
                return newVersion.Minor > currentVersion.Minor ? UpgradeType.Minor : UpgradeType.MinorDowngrade;
            }

            if (newVersion.Build != currentVersion.Build)
            {
                return newVersion.Build > currentVersion.Build ? UpgradeType.ServicePack : UpgradeType.ServicePackDowngrade;
            }

            if (newVersion.Revision != currentVersion.Revision)
            {
                return newVersion.Revision > currentVersion.Revision ? UpgradeType.ServicePackRevision : UpgradeType.ServicePackRevisionDowngrade;
            }

            return UpgradeType.None;
        }



        /// <summary>
        /// The rule inherits to subfolders and files (ContainerInherit | ObjectInherit, no
        /// propagation limits) and is added alongside the rules already on the directory rather
        /// than replacing them.
        /// </summary>
        internal static void AddDirectorySecurity(string fileName, string account, FileSystemRights rights, AccessControlType controlType)
        {
            // Create a new DirectoryInfo object.
            var dInfo = new DirectoryInfo(fileName);

            // Get a DirectorySecurity object that represents the 
            // current security settings.
            var dSecurity = dInfo.GetAccessControl();

            // Add the FileSystemAccessRule to the security settings. 
            dSecurity.AddAccessRule(new FileSystemAccessRule(account, rights,
                                                                InheritanceFlags.ContainerInherit |
                                                                InheritanceFlags.ObjectInherit, 
                                                                PropagationFlags.None,
                                                                controlType));

            // Set the new access settings.
            dInfo.SetAccessControl(dSecurity);
        }

        internal static IEnumerable<IComponentHandler> GetInstalledComponents(INcLogger logger, string appPath, int major, int minor)
        {
            // Each immediate subfolder name of appPath is offered to the factory, and only the
            // names it accepts become handlers. These are sorted by ascending Priority, with ties
            // kept in folder order. A missing appPath makes Directory.GetDirectories throw.
            var installedComponents = Directory.GetDirectories(appPath).Select(Path.GetFileName)
                .Where(h => ComponentHandlerFactory.CanCreateComponentHandler(logger, h)).Select(h => ComponentHandlerFactory.CreateComponentHandler(logger, h)).ToList().OrderBy(c=>c.Priority).ToList();


            foreach (var comp in installedComponents)
            {
                comp.SetVersion(major, minor);
                comp.SetAppPath(appPath);
            }

            return installedComponents;
        }

        internal static void RemoveApplicationPool(ServerManager serverManager, string appPoolName)
        {
            // SingleOrDefault throws if more than one pool has this name, and with none the method
            // does nothing. The removal only changes serverManager's pending configuration until
            // the caller commits it.
            var existingPool = serverManager.ApplicationPools.SingleOrDefault(x => x.Name == appPoolName);
            if (existingPool != null)
            {
                serverManager.ApplicationPools.Remove(existingPool);
            }
        }

        #endregion

    }
}
