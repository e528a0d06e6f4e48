/*
 * Adds a Lov table with a text primary key and a unique Name. It has separate columns for a query,
 * connector, workflow, type, and a key and value. Migration 1563185962 later drops the table and
 * recreates it in a new shape, so rows stored here do not survive.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1562759347 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1562759347;

        public Migration1562759347(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        /// <summary>
        /// The Id is text with no default, so every insert must supply it.
        /// </summary>
        public void Execute()
        {
            //Lov
            executeRawSqlService.Execute("CREATE TABLE Lov (Id TEXT unique not null, Name TEXT unique, QueryText TEXT, ConnectorName TEXT, WorkflowId TEXT, LovType NUMERIC, Key TEXT,Value TEXT, primary key (Id));", false);
        }
    }
}
