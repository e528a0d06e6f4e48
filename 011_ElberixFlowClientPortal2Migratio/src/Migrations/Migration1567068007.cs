/*
 * Inserts one PortalProperty row with key PortalContentBackgroundColor and value #ffffff, through
 * the injected raw-SQL service.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1567068007 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1567068007;

        public Migration1567068007(IExecuteRawSqlService executeRawSqlService)
        {
            // A null service fails at construction with ArgumentNullException rather than later
            // inside Execute.
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            // Adjacent literals are joined into a single statement, and the value is a fixed
            // literal, so no quote escaping is needed.
            executeRawSqlService.Execute("INSERT INTO [PortalProperty] ([PropertyKey], [PropertyValue]) " +
                                         "VALUES ('PortalContentBackgroundColor', " +
                                         "'#ffffff')");
        }
    }
}
