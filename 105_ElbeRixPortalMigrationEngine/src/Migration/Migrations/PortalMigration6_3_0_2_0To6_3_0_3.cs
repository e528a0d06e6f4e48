using System;

using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Services;

// ReSharper disable once CheckNamespace
namespace ElbeRix.Portal.MigrationEngine.Migration.Migrations
{
    public class PortalMigration6_3_0_2_0To6_3_0_3 : IMigration
    {
        private readonly IExecuteRawSqlServerService executeRawSqlService;

        /// <inheritdoc />
        public PortalMigration6_3_0_2_0To6_3_0_3(IExecuteRawSqlServerService executeRawSqlService)
        {
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException(nameof(executeRawSqlService));
            }

            this.executeRawSqlService = executeRawSqlService;
        }

        public Version MigrationVersion => new Version(6, 3, 0, 3);

        public void Execute()
        {
            // SQL Server refuses to drop a column that a constraint or index still references, and
            // in that case this batch fails.
            this.executeRawSqlService.Execute(
                @"IF EXISTS (select
                                                             column_name
                                                       from
                                                             INFORMATION_SCHEMA.columns
                                                       where
                                                             table_name = 'FlowGroupDocMan'
                                                             and column_name = 'FlowGroupId_OLD')
                                            BEGIN
                                            ALTER TABLE FlowGroupDocMan DROP COLUMN FlowGroupId_OLD 
                                            END");

            this.executeRawSqlService.Execute(
                @"IF EXISTS (select
                                                             column_name
                                                       from
                                                             INFORMATION_SCHEMA.columns
                                                       where
                                                             table_name = 'FlowGroupTab'
                                                             and column_name = 'FlowGroupId_OLD')
                                            BEGIN
                                            ALTER TABLE FlowGroupTab DROP COLUMN FlowGroupId_OLD 
                                            END");

            // Dropping the table also removes every row kept under this name since the rename.
            this.executeRawSqlService.Execute(
                @"IF EXISTS (select
                                                             *
                                                       from
                                                             INFORMATION_SCHEMA.TABLES
                                                       where
                                                             table_name = 'FlowGroupRole_OLD')
                                            BEGIN
                                            DROP TABLE FlowGroupRole_OLD;
                                            END");
        }
    }
}
