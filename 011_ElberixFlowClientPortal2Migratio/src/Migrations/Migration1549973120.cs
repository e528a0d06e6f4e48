/*
 * Replaces the Query table with one that links each query to a Portlet through PortletId, declared
 * ON DELETE CASCADE. The table is dropped rather than altered, so existing query rows are
 * discarded.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1549973120 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1549973120;

        public Migration1549973120(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            //Query
            executeRawSqlService.Execute("DROP TABLE Query;", false);
            // The DROP above has no IF EXISTS, so it relies on migration 1549455484 having created
            // Query, which its lower timestamp guarantees. The new foreign key refers to the
            // Portlet table from 1547037701.
            executeRawSqlService.Execute("CREATE TABLE Query (Id TEXT unique not null, Name TEXT, Value TEXT, ConnectorName TEXT, " +
                                         "IsCommon BOOL, PortletId INT, primary key (Id), constraint FK_Portlet foreign key (PortletId) references Portlet ON DELETE CASCADE);", false);
        }
    }
}
