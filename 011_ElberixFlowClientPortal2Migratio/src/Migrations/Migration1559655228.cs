/*
 * Deletes all portlet containers and then drops and recreates Portlet, using the same layout as
 * 1553783777. Unlike that migration, it has no column check, so on any database where it has not
 * yet been recorded it removes every existing portlet and container.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1559655228 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1559655228;

        public Migration1559655228(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        /// <summary>
        /// There is no guard, so the three statements always run, in this order.
        /// </summary>
        public void Execute()
        {
            executeRawSqlService.Execute("DELETE FROM PortletContainer;", false);
            // IF EXISTS lets the drop succeed even when Portlet is missing.
            executeRawSqlService.Execute("DROP TABLE IF EXISTS Portlet;", false);
            executeRawSqlService.Execute("CREATE TABLE Portlet (Id integer primary key autoincrement unique, Code TEXT not null, Title TEXT not null," +
                                         " UniqueIdentifier TEXT, HeaderColor TEXT, HeaderTextColor TEXT, PortletType TEXT not null, OrderId INT, PortletContainerId INT," +
                                         " Configuration TEXT DEFAULT NULL, constraint FK_PortletContainer foreign key (PortletContainerId) references PortletContainer ON DELETE CASCADE);", false);
        }
    }
}
