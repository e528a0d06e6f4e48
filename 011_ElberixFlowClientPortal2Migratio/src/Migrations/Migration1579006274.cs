/*
 * Adds a nullable integer OldSectionId column to PortletContainer with one ALTER statement; no
 * default is given, so existing containers hold null there.
 */
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1579006274 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1579006274;

        public Migration1579006274(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService;
        }

        public void Execute()
        {
            executeRawSqlService.Execute("ALTER TABLE PortletContainer ADD OldSectionId integer");
        }
    }
}
