/*
 * Adds Query and Workflow tables, each with a text primary key and an IsCommon flag. Migration
 * 1549973120 later drops Query and recreates it with a PortletId column, so any query rows stored
 * between the two migrations are lost.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1549455484 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1549455484;

        public Migration1549455484(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            //Query
            executeRawSqlService.Execute("CREATE TABLE Query (Id TEXT unique not null, Name TEXT, Value TEXT, ConnectorName TEXT, IsCommon BOOL, primary key (Id));", false);
            // Like Query, this table is keyed by a text Id that the caller must supply, because
            // there is no autoincrement.
            executeRawSqlService.Execute("CREATE TABLE Workflow (Id TEXT unique not null, Name TEXT, OutputVariable TEXT, IsCommon BOOL, primary key (Id));", false);
        }
    }
}
