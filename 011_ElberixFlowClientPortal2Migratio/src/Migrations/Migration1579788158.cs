/*
 * Adds an integer PortletState column to Portlet without a default, leaving existing portlets with
 * null until a later step fills it, as Migration1580134033 does for configured ones.
 */
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1579788158 : IMigration
    {
        private readonly IExecuteRawSqlService _executeRawSqlService;

        public int MigrationTimeStamp => 1579788158;

        public Migration1579788158(IExecuteRawSqlService executeRawSqlService)
        {
            _executeRawSqlService = executeRawSqlService;
        }

        public void Execute()
        {
            _executeRawSqlService.Execute("ALTER TABLE Portlet ADD PortletState INT");
        }
    }
}
