/*
 * Database migration that registers four interface text keys for the news viewer (add comment,
 * show more, show more comments and show fewer comments) and gives each a value in English, Polish
 * and Swedish. It reports the version it moves to and does its work as a series of raw SQL
 * statements through the injected service, with all keys first and then the values grouped by
 * language. The statements are plain inserts with no existence checks, so running Execute a second
 * time adds every row again.
 */
using System;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.Migrations
{
    public class NewsViewerPluginMigration5_10_0_0To5_10_1_0 : INewsViewerPluginMigration
    {
        private readonly IExecuteRawSqlService _executeRawSqlService;

        public NewsViewerPluginMigration5_10_0_0To5_10_1_0(IExecuteRawSqlService executeRawSqlService)
        {
            if (executeRawSqlService == null)
                throw new ArgumentNullException("executeRawSqlService");
            _executeRawSqlService = executeRawSqlService;
        }

        /// <summary>
        /// Version string the migration brings the plugin to; it is returned as a constant and does
        /// not depend on the database.
        /// </summary>
        public string MigrationVersion
        {
            get { return "5.10.1.0"; }
        }

        public void Execute()
        {
            // These four key rows must be inserted before any value below, because each value
            // looks up its TranslationId by Code and would otherwise find no row and insert a null
            // id.
            _executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Add_Comment_Button','Add comment')", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Show_More_Button','Show more')", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Show_More_Comments_Button','Show more comments')", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Show_Less_Comments_Button','Show less comments')", false);

            // Each value resolves its key with a scalar subquery on Code; if the same code were
            // ever present twice, for example after a repeated run, SQL Server rejects the insert
            // because the subquery returns more than one row.
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Add Comment',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Add_Comment_Button'))", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Show more',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_More_Button'))", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Show more comments',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_More_Comments_Button'))", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Show less comments',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_Less_Comments_Button'))", false);

            // The N prefix makes the literals Unicode, so the accented Polish and Swedish
            // characters are stored as written instead of being converted through the database
            // code page.
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Dodaj komentarz',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Add_Comment_Button'))", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Więcej',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_More_Button'))", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Więcej komentarzy',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_More_Comments_Button'))", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Mniej komentarzy',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_Less_Comments_Button'))", false);

            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Lägg till kommentar',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Add_Comment_Button'))", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Visa fler',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_More_Button'))", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Visa fler kommentarer',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_More_Comments_Button'))", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Visa färre kommentarer',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Show_Less_Comments_Button'))", false);
        }
    }
}
