/*
 * Carries the old IsConfigured flag into the PortletState column added by Migration1579788158,
 * marking configured portlets with state 2.
 */
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1580134033 : IMigration
    {
        private readonly IExecuteRawSqlService _executeRawSqlService;

        public int MigrationTimeStamp => 1580134033;

        public Migration1580134033(IExecuteRawSqlService executeRawSqlService)
        {
            _executeRawSqlService = executeRawSqlService;
        }

        public void Execute()
        {
            // The UPDATE names IsConfigured, so it runs only when that column exists; otherwise
            // the migration does nothing.
            if (_executeRawSqlService.ColumnExists("Portlet", "IsConfigured"))
            {
                _executeRawSqlService.Execute("UPDATE Portlet SET PortletState = 2 WHERE IsConfigured = 1");
            }
        }
    }
}
