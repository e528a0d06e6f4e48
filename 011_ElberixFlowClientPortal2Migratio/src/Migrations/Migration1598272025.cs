/*
 * Adds one PortalProperty row with key NavPanelState and value Floating through a raw SQL insert.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1598272025 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1598272025;

        public Migration1598272025(IExecuteRawSqlService executeRawSqlService)
        {
            // A missing SQL service makes construction fail at once, rather than failing later in
            // Execute.
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            // Nothing checks for an existing NavPanelState row first, so running this again
            // inserts a second row with the same key.
            this.executeRawSqlService.Execute("INSERT INTO PortalProperty(PropertyKey, PropertyValue) VALUES (\"NavPanelState\", \"Floating\")");
        }
    }
}
