/*
 * Inserts four translation codes for the news viewer's comment and paging buttons into the
 * Translation table, then one TranslationValue row per code for each of the languages en, pl and
 * sv, twelve value rows in all. Each value row finds its parent through a subquery on Code, so the
 * Translation inserts must run before the value inserts. Every statement is sent through the
 * injected raw-SQL service, one statement per call. MigrationVersion reports the version this step
 * is tied to.
 */
using System;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.Migrations
{
    public class NewsViewerMigration51000To51010 : IMigration
    {
        /// <summary>
        /// Sole dependency; every statement in Execute is passed to it, so it must be set before
        /// Execute runs.
        /// </summary>
        private readonly IExecuteRawSqlServerService executeRawSqlService;

        /// <summary>
        /// Rejects a null service up front, so Execute cannot fail later on a missing dependency.
        /// </summary>
        public NewsViewerMigration51000To51010(IExecuteRawSqlServerService executeRawSqlService)
        {
            if (executeRawSqlService == null) throw new ArgumentNullException(nameof(this.executeRawSqlService));
            this.executeRawSqlService = executeRawSqlService;
        }

        /// <summary>
        /// Builds a new Version object on each read, but the value is always 5.10.1.1.
        /// </summary>
        public Version MigrationVersion => new Version(5, 10, 1, 1);

        /// <summary>
        /// Statements run strictly in the order written, with no transaction or existence check in
        /// this code, so a failure partway leaves the earlier rows in place.
        /// </summary>
        public void Execute()
        {
            //translations
            executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Add_Comment_Button','Add comment')");
            executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Show_More_Button','Show more')");
            executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Show_More_Comments_Button','Show more comments')");
            executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Show_Less_Comments_Button','Show less comments')");

            // TranslationId is resolved by a scalar subquery on Code. If no row matches, the
            // subquery yields NULL. If the code exists more than once, for example after a second
            // run, SQL Server rejects the statement because the subquery returns several rows.
            executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Add Comment',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Add_Comment_Button'))");
            executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Show more',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_More_Button'))");
            executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Show more comments',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_More_Comments_Button'))");
            executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Show less comments',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_Less_Comments_Button'))");
            // The N prefix makes SQL Server read these literals as Unicode, so characters such as
            // ę and ä are kept whatever the database collation's code page is.
            executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Dodaj komentarz',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Add_Comment_Button'))");
            executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Więcej',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_More_Button'))");
            executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Więcej komentarzy',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_More_Comments_Button'))");
            executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Mniej komentarzy',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_Less_Comments_Button'))");
            executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Lägg till kommentar',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Add_Comment_Button'))");
            executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Visa fler',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_More_Button'))");
            executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Visa fler kommentarer',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_More_Comments_Button'))");
            executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Visa färre kommentarer',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_Less_Comments_Button'))");
        }
    }
}
