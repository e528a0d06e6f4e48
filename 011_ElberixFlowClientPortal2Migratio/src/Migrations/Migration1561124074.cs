/*
 * Drops the Plugin table that PortalInstallation creates on a fresh install. IF EXISTS keeps the
 * statement from failing where the table is already gone. New databases therefore have Plugin only
 * until this migration runs.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1561124074 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1561124074;

        public Migration1561124074(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        /// <summary>
        /// This migration only removes the table and moves no data anywhere.
        /// </summary>
        public void Execute()
        {
            executeRawSqlService.Execute("DROP TABLE IF EXISTS Plugin;", false);
        }
    }
}
