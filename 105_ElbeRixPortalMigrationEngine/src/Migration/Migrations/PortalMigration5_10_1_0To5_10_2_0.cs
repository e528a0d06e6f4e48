using System;

using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Services;

// ReSharper disable once CheckNamespace
namespace ElbeRix.Portal.MigrationEngine.Migration.Migrations
{
    public class PortalMigration5_10_1_0To5_10_2_0 : IMigration
    {
        /// <summary>
        /// The only dependency; each schema step is one call to its Execute.
        /// </summary>
        private readonly IExecuteRawSqlServerService executeRawSqlService;

        /// <inheritdoc />
        public PortalMigration5_10_1_0To5_10_2_0(IExecuteRawSqlServerService executeRawSqlService)
        {
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException(nameof(executeRawSqlService));
            }

            this.executeRawSqlService = executeRawSqlService;
        }

        public Version MigrationVersion => new Version(5, 10, 2, 0);

        public void Execute()
        {
            // The column is NOT NULL, which SQL Server accepts on a table that already has rows
            // only because the DEFAULT supplies a value, so each existing row receives its own
            // newsequentialid() value. newsequentialid() is allowed only inside a DEFAULT
            // constraint.
            this.executeRawSqlService.Execute(
                @"IF NOT EXISTS (SELECT
                                                         column_name
                                                   FROM
                                                         INFORMATION_SCHEMA.columns
                                                   WHERE
                                                         table_name = 'Portal'
                                                         and column_name = 'Code')
                                    BEGIN
                                        ALTER TABLE [dbo].[Portal]
                                        ADD Code UNIQUEIDENTIFIER DEFAULT newsequentialid() NOT null
                                    END");

            // Tab, PortletContainer and Portlet get the same Code column in this and the next two
            // batches, each with its own existence check.
            this.executeRawSqlService.Execute(
                @"IF NOT EXISTS (SELECT
                                                         column_name
                                                   FROM
                                                         INFORMATION_SCHEMA.columns
                                                   WHERE
                                                         table_name = 'Tab'
                                                         and column_name = 'Code')
                                    BEGIN
                                        ALTER TABLE [dbo].[Tab]
                                        ADD Code UNIQUEIDENTIFIER DEFAULT newsequentialid() NOT null
                                    END");

            this.executeRawSqlService.Execute(
                @"IF NOT EXISTS (SELECT
                                                         column_name
                                                   FROM
                                                         INFORMATION_SCHEMA.columns
                                                   WHERE
                                                         table_name = 'PortletContainer'
                                                         and column_name = 'Code')
                                    BEGIN
                                    ALTER TABLE [dbo].[PortletContainer]
                                        ADD Code UNIQUEIDENTIFIER DEFAULT newsequentialid() NOT null
                                    END");

            this.executeRawSqlService.Execute(
                @"IF NOT EXISTS (SELECT
                                                         column_name
                                                   FROM
                                                         INFORMATION_SCHEMA.columns
                                                   WHERE
                                                         table_name = 'Portlet'
                                                         and column_name = 'Code')
                                    BEGIN
                                        ALTER TABLE [dbo].[Portlet]
                                        ADD Code UNIQUEIDENTIFIER DEFAULT newsequentialid() NOT null
                                    END");

            // This guard is the reverse of the others: the ALTER runs on every execution while the
            // column exists and is skipped only when TranslationId is absent. Relaxing the column
            // to NULL keeps its existing values.
            this.executeRawSqlService.Execute(
                @"IF EXISTS (SELECT
                                                         column_name
                                                   FROM
                                                         INFORMATION_SCHEMA.columns
                                                   WHERE
                                                         table_name = 'TranslationValue'
                                                         and column_name = 'TranslationId')
                                    BEGIN
                                        ALTER TABLE [dbo].[TranslationValue] ALTER COLUMN [TranslationId] INTEGER NULL
                                    END");

            // ParentCode is nullable, so existing Translation rows need no default and receive
            // NULL.
            this.executeRawSqlService.Execute(
                @"IF NOT EXISTS (SELECT
                                                         column_name
                                                   FROM
                                                         INFORMATION_SCHEMA.columns
                                                   WHERE
                                                         table_name = 'Translation'
                                                         and column_name = 'ParentCode')
                                    BEGIN
                                        ALTER TABLE [dbo].[Translation] ADD [ParentCode] [nvarchar](256) NULL
                                    END");

            // The check looks for the name GlobalVariable in INFORMATION_SCHEMA.tables, whatever
            // its schema. Id is an identity starting at 1 with step 1 and is the clustered primary
            // key. Code carries its own unique constraint, so inserting a second row with an
            // existing Code fails.
            this.executeRawSqlService.Execute(
                @"IF NOT EXISTS (SELECT
                                                         1
                                                   FROM
                                                         INFORMATION_SCHEMA.tables
                                                   WHERE
                                                         table_name = 'GlobalVariable')
                                    BEGIN
                                    CREATE TABLE [dbo].[GlobalVariable](
	                                    [Id] [int] IDENTITY(1,1) NOT NULL,
	                                    [Code] [nvarchar](256) NOT NULL
                                    PRIMARY KEY CLUSTERED 
                                    (
	                                    [Id] ASC
                                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY],
                                    UNIQUE NONCLUSTERED 
                                    (
	                                    [Id] ASC
                                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY],
                                    UNIQUE NONCLUSTERED 
                                    (
	                                    [Code] ASC
                                    )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                    ) ON [PRIMARY]

                                    END");
        }
    }
}
