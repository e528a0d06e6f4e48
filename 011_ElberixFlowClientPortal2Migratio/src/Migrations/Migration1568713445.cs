/*
 * Adds a nullable text Title column to PortletContainer by issuing one ALTER statement through the
 * raw-SQL service passed to the constructor.
 */
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1568713445 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1568713445;

        public Migration1568713445(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService;
        }

        public void Execute()
        {
            // Rows present before this migration get null as their title.
            executeRawSqlService.Execute("ALTER TABLE PortletContainer ADD Title TEXT DEFAULT NULL");
        }
    }
}
