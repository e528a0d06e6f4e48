namespace ElbeRix.Portal.MigrationEngine.Migration.Migrations
{
    using System;

    using ElbeRix.Portal.Interfaces;

    public class PortalMigration5_11_0_0To6_1_3_0 : IMigration
    {
        /// <summary>
        /// The only dependency; each step is one call to its Execute.
        /// </summary>
        private readonly IExecuteRawSqlServerService executeRawSqlService;

        /// <inheritdoc />
        public PortalMigration5_11_0_0To6_1_3_0(IExecuteRawSqlServerService executeRawSqlService)
        {
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException(nameof(executeRawSqlService));
            }

            this.executeRawSqlService = executeRawSqlService;
        }

        public Version MigrationVersion => new Version(6, 1, 3, 0);

        public void Execute()
        {
            // RolePath is nullable, so existing FlowGroupTab rows get NULL, and no batch here
            // fills it from the renamed FlowGroupId.
            this.executeRawSqlService.Execute(
                @"IF NOT EXISTS (SELECT
                                                         column_name
                                                   FROM
                                                         INFORMATION_SCHEMA.columns
                                                   WHERE
                                                         table_name = 'FlowGroupTab'
                                                         and column_name = 'RolePath')
                                    BEGIN
                                        ALTER TABLE [dbo].[FlowGroupTab]
                                        ADD RolePath NVARCHAR (1000)  NULL
                                    END");

            // The table is renamed rather than dropped, so its rows stay readable as
            // FlowGroupRole_OLD. The guard checks only the source name, so if FlowGroupRole_OLD
            // also exists, sp_rename raises an error.
            this.executeRawSqlService.Execute(
                @"IF EXISTS (SELECT
                                                         TABLE_NAME
                                                   FROM
                                                         INFORMATION_SCHEMA.tables
						 WHERE TABLE_NAME = 'FlowGroupRole')
                                    BEGIN
                                        EXEC sp_rename 'dbo.FlowGroupRole', 'FlowGroupRole_OLD';  
                                    END");

            this.executeRawSqlService.Execute(
                @"IF NOT EXISTS (SELECT
                                                         column_name
                                                   FROM
                                                         INFORMATION_SCHEMA.columns
                                                   WHERE
                                                         table_name = 'FlowGroupDocMan'
                                                         and column_name = 'RolePath')
                                    BEGIN
                                        ALTER TABLE [dbo].[FlowGroupDocMan]
                                        ADD RolePath NVARCHAR (1000)  NULL
                                    END");

            // sp_rename takes the old name as Table.Column, the new bare column name and the
            // 'COLUMN' object type. After the rename the guard no longer finds FlowGroupId, so a
            // rerun skips this step.
            this.executeRawSqlService.Execute(
                @"IF EXISTS (SELECT
                                                         column_name
                                                   FROM
                                                         INFORMATION_SCHEMA.columns
                                                   WHERE
                                                         table_name = 'FlowGroupDocMan'
                                                         and column_name = 'FlowGroupId')
                                    BEGIN
                                        EXEC sp_rename 'FlowGroupDocMan.FlowGroupId', 'FlowGroupId_OLD', 'COLUMN';
                                    END");

            this.executeRawSqlService.Execute(
                @"IF EXISTS (SELECT
                                                         column_name
                                                   FROM
                                                         INFORMATION_SCHEMA.columns
                                                   WHERE
                                                         table_name = 'FlowGroupTab'
                                                         and column_name = 'FlowGroupId')
                                    BEGIN
                                        EXEC sp_rename 'FlowGroupTab.FlowGroupId', 'FlowGroupId_OLD', 'COLUMN';
                                    END");
            
            // ConnectorName is a nullable nvarchar(255), so existing Query rows receive NULL, and
            // nothing here copies values from ConnectorId into it.
            this.executeRawSqlService.Execute(
               @"IF NOT EXISTS (SELECT
                                                         column_name
                                                   FROM
                                                         INFORMATION_SCHEMA.columns
                                                   WHERE
                                                         table_name = 'Query'
                                                         and column_name = 'ConnectorName')
                                    BEGIN
                                        ALTER TABLE [dbo].[Query]
                                        ADD ConnectorName [nvarchar](255) NULL
                                    END");

            this.executeRawSqlService.Execute(
                @"IF EXISTS (SELECT
                                                         column_name
                                                   FROM
                                                         INFORMATION_SCHEMA.columns
                                                   WHERE
                                                         table_name = 'Query'
                                                         and column_name = 'ConnectorId')
                                    BEGIN
                                        EXEC sp_rename 'Query.ConnectorId', 'ConnectorId_OLD', 'COLUMN';
                                    END");
            
        }
    }
}
