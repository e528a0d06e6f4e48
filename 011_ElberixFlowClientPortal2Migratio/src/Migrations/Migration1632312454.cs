/*
 * Adds one PortalProperty row with key GlobalVariables and an empty value through a raw SQL
 * insert.
 */
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1632312454 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1632312454;

        public Migration1632312454(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService;
        }

        public void Execute()
        {
            // No existence check is made, so a repeated run adds another GlobalVariables row.
            this.executeRawSqlService.Execute("INSERT INTO PortalProperty(PropertyKey, PropertyValue) VALUES (\"GlobalVariables\", \"\")");
        }
    }
}
