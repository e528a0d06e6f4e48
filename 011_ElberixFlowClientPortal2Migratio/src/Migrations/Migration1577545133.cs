/*
 * Removes the Query and Workflow tables from the database, each with its own DROP statement sent
 * through the injected raw-SQL service.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public sealed class Migration1577545133 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1577545133;

        public Migration1577545133(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            // IF EXISTS turns each drop into a no-op when the table is absent, so databases that
            // never had it do not fail here.
            executeRawSqlService.Execute("DROP TABLE IF EXISTS Query;");
            executeRawSqlService.Execute("DROP TABLE IF EXISTS Workflow;");
        }
    }
}
