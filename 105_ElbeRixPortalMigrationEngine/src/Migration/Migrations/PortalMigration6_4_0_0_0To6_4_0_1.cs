/*
 * Adds two nullable columns to the Lov table through raw SQL, then sets DataSourceType on every
 * existing row, under migration version 6.4.0.1.
 */
using ElbeRix.Portal.Interfaces;
using System;

namespace ElbeRix.Portal.MigrationEngine.Migration.Migrations
{
    public class PortalMigration6_4_0_0_0To6_4_0_1 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public PortalMigration6_4_0_0_0To6_4_0_1(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        /// <summary>
        /// A new Version instance is built on every read.
        /// </summary>
        public Version MigrationVersion => new Version(6, 4, 0, 1);

        public void Execute()
        {
            executeRawSqlService.Execute( @"ALTER TABLE Lov ADD COLUMN DataSourceType NUMERIC DEFAULT NULL;", false );
            executeRawSqlService.Execute( @"ALTER TABLE Lov ADD COLUMN WorkflowId TEXT DEFAULT NULL;", false );

            // This must run after the first ALTER has created the column, and with no WHERE clause
            // every row gets 0.
            executeRawSqlService.Execute( @"UPDATE Lov
                        SET DataSourceType = 0", false );
        }
    }
}
