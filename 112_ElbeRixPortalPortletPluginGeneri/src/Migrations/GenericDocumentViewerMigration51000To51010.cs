/*
 * Adds two error-message translation codes, with English, Polish and Swedish values, as a database
 * migration tagged 5.10.1.1. Execute runs eight inserts in a fixed order. The two Translation rows
 * go in first, then six TranslationValue rows that find their parent Id through a subquery on
 * Code. The codes are the ones GenericDocumentViewerStackService returns as 204 messages.
 */
using ElbeRix.Portal.Interfaces;
using System;

namespace ElbeRix.Portal.PortletPlugin.GenericDocumentViewer.Migrations
{
    public class GenericDocumentViewerMigration51000To51010 : IMigration
       {
        private readonly IExecuteRawSqlServerService executeRawSqlService;
        public GenericDocumentViewerMigration51000To51010(IExecuteRawSqlServerService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }
        public System.Version MigrationVersion => new Version(5, 10, 1, 1);

        public void Execute()
        {
            // The Translation rows must exist before the TranslationValue inserts below. Those
            // inserts look up TranslationId by Code, and with no matching row the subquery yields
            // NULL.
            executeRawSqlService.Execute(
            @"INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'ErrorMessage_NoContent','No Content')",
             false);

            executeRawSqlService.Execute(
            @"INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'ErrorMessage_NoFileTypeFound','No filetype found')",
             false);


            // Each value insert expects exactly one Translation row per Code, because the subquery
            // is used as a single scalar value.
            executeRawSqlService.Execute(
            @"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','No Content',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'ErrorMessage_NoContent'))",
             false);

            executeRawSqlService.Execute(
            @"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','No filetype found',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'ErrorMessage_NoFileTypeFound'))",
             false);

            // The N prefix makes the literal nvarchar, so non-ASCII letters in the Polish and
            // Swedish texts are kept rather than converted to the column's code page.
            executeRawSqlService.Execute(
            @"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Brak zawartości',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'ErrorMessage_NoContent'))",
             false);

            executeRawSqlService.Execute(
            @"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Brak typu pliku',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'ErrorMessage_NoFileTypeFound'))",
             false);

            executeRawSqlService.Execute(
            @"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Inget innehåll',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'ErrorMessage_NoContent'))",
             false);

            executeRawSqlService.Execute(
           @"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Filen har ingen typ',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'ErrorMessage_NoFileTypeFound'))",
            false);
        }
    }
}
