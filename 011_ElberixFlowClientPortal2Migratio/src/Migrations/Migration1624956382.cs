/*
 * Adds one PortalProperty row with key PushNotificationsEnabled and the text value false through a
 * raw SQL insert.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1624956382 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1624956382;

        public Migration1624956382(IExecuteRawSqlService executeRawSqlService)
        {
            // Construction fails at once when the SQL service is missing.
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            // Nothing checks for an existing PushNotificationsEnabled row, so each run inserts one
            // more.
            this.executeRawSqlService.Execute("INSERT INTO PortalProperty(PropertyKey, PropertyValue) VALUES (\"PushNotificationsEnabled\", \"false\")");
        }
    }
}
