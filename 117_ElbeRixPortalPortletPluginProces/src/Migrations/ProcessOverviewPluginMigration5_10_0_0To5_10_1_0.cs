/*
 * Registers a command named onRowSelected for the ProcessOverview plugin by running one raw SQL
 * insert during the migration to 5.10.1.0.
 */
using System;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.ProcessOverview.Migrations
{
    public class ProcessOverviewPluginMigration5_10_0_0To5_10_1_0 : IProcessOverviewPluginMigration, IPluginMigration
    {
        private readonly IExecuteRawSqlService _executeRawSqlService;

        public ProcessOverviewPluginMigration5_10_0_0To5_10_1_0(IExecuteRawSqlService executeRawSqlService)
        {
            if (executeRawSqlService == null) throw new ArgumentNullException("executeRawSqlService");

            _executeRawSqlService = executeRawSqlService;
        }

        public string MigrationVersion => "5.10.1.0";

        public void Execute()
        {
            // The VALUES list is positional, so it depends on the Command table's column order.
            // The plugin id is looked up by a subquery on Plugin using the code 'ProcessOverview'.
            _executeRawSqlService.Execute("INSERT INTO [dbo].[Command] VALUES ('onRowSelected',0, (SELECT Id from Plugin where Code = 'ProcessOverview'))", false);
        }
    }
}
