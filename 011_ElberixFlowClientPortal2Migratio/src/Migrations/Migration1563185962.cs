/*
 * Replaces Lov with a slimmer table in which the separate query, connector, workflow and type
 * columns become one Configuration text column. Dropping and recreating the table discards
 * existing Lov rows. PortletConfigurationManager later fills any empty Configuration with a
 * default.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1563185962 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1563185962;

        public Migration1563185962(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        /// <summary>
        /// IF EXISTS lets the drop succeed on a database where Lov was never created.
        /// </summary>
        public void Execute()
        {
            executeRawSqlService.Execute("DROP TABLE IF EXISTS Lov;", false);
            // Key, Value and the unique Name carry over from the old layout; Configuration is new
            // and nullable.
            executeRawSqlService.Execute("CREATE TABLE Lov (Id TEXT unique not null, Name TEXT unique, Configuration TEXT, Key TEXT,Value TEXT, primary key (Id));", false);
        }
    }
}
