/*
 * Rebuilds the Portlet table. It removes the unique, not-null InternalName column and adds a
 * nullable UniqueIdentifier column that has no unique constraint. Existing portlets are not copied
 * over: all portlet containers are deleted and Portlet is dropped and recreated.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1553783777 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1553783777;

        public Migration1553783777(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        /// <summary>
        /// If Portlet already has a UniqueIdentifier column, the method returns before touching any
        /// data, so it does nothing on a database that is already in the new shape.
        /// </summary>
        public void Execute()
        {
            //InternalName creates a Unique constraint error if a Portlet is added without an InternalName
            if (executeRawSqlService.ColumnExists("Portlet", "UniqueIdentifier")) return;
            // Clearing the containers before Portlet is dropped means no container is left
            // pointing at portlets that no longer exist.
            executeRawSqlService.Execute("DELETE FROM PortletContainer;", false);
            executeRawSqlService.Execute("DROP TABLE IF EXISTS Portlet;", false);
            // This is the same layout as the 1547037701 table, except that UniqueIdentifier takes
            // the place of InternalName.
            executeRawSqlService.Execute("CREATE TABLE Portlet (Id integer primary key autoincrement unique, Code TEXT not null, Title TEXT not null," +
                                         " UniqueIdentifier TEXT, HeaderColor TEXT, HeaderTextColor TEXT, PortletType TEXT not null, OrderId INT, PortletContainerId INT," +
                                         " Configuration TEXT DEFAULT NULL, constraint FK_PortletContainer foreign key (PortletContainerId) references PortletContainer ON DELETE CASCADE);", false);
        }
    }
}
