/*
 * Adds a PortalFavicon portal property whose value starts as an empty string.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1587043973 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1587043973;

        public Migration1587043973(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            // Unlike the other property inserts, the key and value here are written with double
            // quotes instead of single-quoted literals.
            executeRawSqlService.Execute("INSERT INTO PortalProperty(PropertyKey, PropertyValue) VALUES (\"PortalFavicon\", \"\")");
        }
    }
}
