/*
 * Adds an AutoHideHeader bit column to PortletContainer through the injected raw-SQL service, in
 * one ALTER statement.
 */
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1571910948 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1571910948;

        public Migration1571910948(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService;
        }

        public void Execute()
        {
            // Existing containers get 0 from the default.
            executeRawSqlService.Execute("ALTER TABLE PortletContainer ADD AutoHideHeader BIT DEFAULT 0");
        }
    }
}
