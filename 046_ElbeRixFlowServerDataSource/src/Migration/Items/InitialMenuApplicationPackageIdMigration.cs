/*
 * Sets each menu configuration's ApplicationPackageId to the package attached to its folder, or to
 * the package of the nearest ancestor folder that has one. Folders and packages are loaded once up
 * front and searched in memory. Each configuration is then saved on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Server.DC.ApplicationPackage;


namespace ElbeRix.Flow.Server.DataSource.Migration.Items
{
    public class InitialMenuApplicationPackageIdMigration : IMigration
    {
        public void ExecuteMigration(IServerDataSource dataSource)
        {
            var folders = dataSource.FlowServerObjectSource.GetFlowServerFolders(true);

            var applicationPackages = dataSource.ApplicationPackageSource.GetApplicationPackages();
            foreach (SharedFlowMenuConfiguration config in dataSource.MenuConfigurationSource.GetFlowMenuConfigurations())
            {
                config.ApplicationPackageId = CalculateFolderApplicationPackageIdOrEmpty(
                    config.FolderIdentifier,
                    folders,
                    applicationPackages
                );

                // Every configuration is rewritten, including those that resolve to Guid.Empty, so
                // any earlier package id is replaced.
                dataSource.MenuConfigurationSource.InsertOrReplaceFlowMenuConfiguration(config);
            }

        }

        /// <summary>
        /// Walks up the folder tree recursively through ParentIdentifierOrEmptyGuid. It returns
        /// Guid.Empty for an empty id, an unknown folder or a null folder list. Example: folder C's
        /// parent is B, B's parent is A, and only A has a package. C and B find no package, A
        /// matches, and A's package id is returned. If several packages share one folder, the first
        /// in list order wins.
        /// </summary>
        public Guid CalculateFolderApplicationPackageIdOrEmpty(Guid folderIdentifier, List<SharedFlowServerFolder> folders, List<ServerApplicationPackage> appPackages)
        {
            if (folderIdentifier == Guid.Empty)
            {
                return Guid.Empty;
            }
            SharedFlowServerFolder folder = folders?.FirstOrDefault(f => f.Identifier == folderIdentifier);
            if (folder == null)
            {
                return Guid.Empty;
            }
            ServerApplicationPackage appFromFolder = appPackages?.FirstOrDefault(p => p.FolderIdentifier == folderIdentifier);
            if (appFromFolder == null)
            {
                return CalculateFolderApplicationPackageIdOrEmpty(folder.ParentIdentifierOrEmptyGuid, folders, appPackages);
            }
            return appFromFolder.Identifier;
        }

        public Guid MigrationIdentifier { get; } = new Guid("E27DFB76-C5BE-4CEA-BACD-AA716AD8356B");

        public string Name { get; } = "Initial menu application package id";
    }
}
