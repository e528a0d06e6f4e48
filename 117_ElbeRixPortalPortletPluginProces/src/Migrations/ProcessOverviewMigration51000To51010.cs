/*
 * Registers an onRowSelected command for the ProcessOverview plugin by running a single raw SQL
 * insert when the migration executes.
 */
using System;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.ProcessOverview.Migrations
{
    public class ProcessOverviewMigration51000To51010 : IMigration
    {
        private readonly IExecuteRawSqlServerService executeRawSqlService;

        public ProcessOverviewMigration51000To51010(IExecuteRawSqlServerService executeRawSqlService)
        {
            if (executeRawSqlService == null) throw new ArgumentNullException(nameof(executeRawSqlService));
            this.executeRawSqlService = executeRawSqlService;
        }

        public Version MigrationVersion => new Version(5, 10, 1, 1);

        public void Execute()
        {
            // The subquery looks up the plugin's Id by its code. The VALUES list has no column
            // names, so it depends on the Command table's column order.
            executeRawSqlService.Execute("INSERT INTO [dbo].[Command] VALUES ('onRowSelected',0, (SELECT Id from Plugin where Code = 'ProcessOverview'))", false);
        }
    }
}
