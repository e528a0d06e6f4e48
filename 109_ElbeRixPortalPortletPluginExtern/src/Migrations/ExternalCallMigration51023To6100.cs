using System;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.ExternalCall.Migrations
{
    public class ExternalCallMigration51023To6100 : IMigration
    {
        private readonly IExecuteRawSqlServerService _executeRawSqlService;

        public ExternalCallMigration51023To6100(IExecuteRawSqlServerService executeRawSqlService)
        {
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException("executeRawSqlService");
            }

            this._executeRawSqlService = executeRawSqlService;
        }

        public Version MigrationVersion => new Version(6, 1, 0, 0);

        public void Execute()
        {
            // Removes every stored call and its child rows.
            _executeRawSqlService.Execute(@"
                                    DELETE FROM [excall].[HttpCallFormData]
                                    DELETE FROM [excall].[HttpCallQueryData]
                                    DELETE FROM [excall].[HttpCallFlowExecution]
                                    DELETE FROM [excall].[HttpCall]", false);

            // The INFORMATION_SCHEMA check skips the ALTER when the column already exists, so a
            // second run does not fail; the check matches the table name only, not the schema.
            _executeRawSqlService.Execute(@"IF NOT EXISTS (SELECT
                                                         column_name
                                                   FROM
                                                         INFORMATION_SCHEMA.columns
                                                   WHERE
                                                         table_name = 'HttpCallFlowExecution'
                                                         and column_name = 'WorkflowIdentity')
                                    BEGIN
                                        ALTER TABLE [excall].[HttpCallFlowExecution] ADD WorkflowIdentity UNIQUEIDENTIFIER NULL END", false);

            // Runs after the add, so the table never loses its workflow column without the new one
            // in place; the existence check again makes a rerun a no-op.
            _executeRawSqlService.Execute(@"IF EXISTS (SELECT
                                                         column_name
                                                   FROM
                                                         INFORMATION_SCHEMA.columns
                                                   WHERE
                                                         table_name = 'HttpCallFlowExecution'
                                                         and column_name = 'Flow')
                                    BEGIN
                                        ALTER TABLE [excall].[HttpCallFlowExecution] DROP COLUMN Flow END", false);
        }
    }
}
