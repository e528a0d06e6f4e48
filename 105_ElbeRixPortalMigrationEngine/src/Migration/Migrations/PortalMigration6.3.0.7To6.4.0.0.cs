using System;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.MigrationEngine.Migration.Migrations
{
    public class PortalMigration6_3_0_7_0To6_4_0_0 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public PortalMigration6_3_0_7_0To6_4_0_0(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public Version MigrationVersion => new Version(6, 4, 0, 0);

        public void Execute()
        {
            // IF NOT EXISTS lets this statement run where the table already exists, and ON DELETE
            // CASCADE ties each Workflow row to the Portlet it references.
            executeRawSqlService.Execute("CREATE TABLE IF NOT EXISTS Workflow (Id  integer primary key autoincrement unique, WorkflowId TEXT not null, OutputVariable TEXT, PortletId INT, constraint WorkflowToPortlet foreign key(PortletId) references Portlet ON DELETE CASCADE); ");
            // The new column starts as NULL on every existing portlet and must exist before the
            // UPDATE below runs.
            executeRawSqlService.Execute("ALTER TABLE Portlet ADD COLUMN DataSourceType NUMERIC DEFAULT NULL;");
            // Sets DataSourceType to 0 only on portlets with at least one Query row; for example,
            // a portlet with no query keeps NULL.
            executeRawSqlService.Execute(@"UPDATE Portlet
                        SET DataSourceType = 0
                        WHERE Id in (select p.Id from Portlet p inner join Query q on p.Id = q.PortletId )");
        }
    }
}
