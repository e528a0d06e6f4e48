/*
 * Declares storage for application packages keyed by Guid, along with per-user properties,
 * per-user roles and the folders that hold packages.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DC.ApplicationPackage;

namespace ElbeRix.Flow.Server.DataSource.Sources
{
    public interface IApplicationPackageSource
    {
        void InsertOrReplaceApplicationPackage(ServerApplicationPackage applicationPackage);
        void DeleteApplicationPackage(Guid applicationPackageIdentifier);
        ServerApplicationPackage GetApplicationPackageOrNull(Guid applicationPackageIdentifier);
        List<ServerApplicationPackage> GetApplicationPackages();

        void SaveApplicationPackagesUserProperties(List<ServerApplicationPackageUserProperties> packagesUserProperties);
        List<ServerApplicationPackageUserProperties> GetApplicationPackagesUserPropertiesByUser(string userLogin);

        /// <summary>
        /// The login is passed separately from the role list, unlike the properties save above.
        /// </summary>
        void SaveApplicationPackageUserRoles(List<ServerApplicationPackageUserRoles> packageUserRoles, string userLogin);
        List<ServerApplicationPackageUserRoles> GetApplicationPackageUserRolesByUser(string userLogin);

        IEnumerable<SharedApplicationPackageFolder> GetApplicationPackageFolders();

        /// <summary>
        /// Returns packages keyed by Guid for the given folder identifiers.
        /// </summary>
        Dictionary<Guid, ServerApplicationPackage> GetApplicationPackagesByFolderIds(List<Guid> folderIdentifiers);

        /// <summary>
        /// A package folder can be found from a server folder or from a package Guid.
        /// </summary>
        SharedApplicationPackageFolder GetApplicationPackageFolderByFolderId(SharedFlowServerFolder flowServerFolders);

        SharedApplicationPackageFolder GetApplicationPackageFolderByApplicationPackageId(Guid appPackId);
    }
}
