using System;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Migrations {
    public class DocumentManagementListPluginMigration5_10_0_0To5_10_1_0 : IMigration {

        /// <summary>
        /// Set once in the constructor and used by Execute for every statement, so the instance can
        /// only run SQL through the service it was built with.
        /// </summary>
        private readonly IExecuteRawSqlServerService executeRawSqlService;

        public DocumentManagementListPluginMigration5_10_0_0To5_10_1_0( IExecuteRawSqlServerService executeRawSqlService)
        {
            // Checking here makes a missing service fail when the object is built, with the
            // parameter named, rather than as a NullReferenceException on the first Execute call.
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException("executeRawSqlService");
            }
            this.executeRawSqlService = executeRawSqlService;
            
        }
        public Version MigrationVersion => new Version(5, 10, 1, 1);

        public void Execute()
        {
            // The three Translation rows, all with TranslationType 0, must be inserted first
            // because each TranslationValue insert below finds its parent Id by Code. Without them
            // the subquery returns no row and TranslationId gets NULL.
            executeRawSqlService.Execute($@"INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'View_Button','View')", false);
            executeRawSqlService.Execute($@"INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Document_Title_Text','Search in document title and metadata')", false);
            executeRawSqlService.Execute($@"INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Document_Search_For_Text','Search for ...')", false);
            // The scalar subquery must match exactly one Translation row for the code; if more
            // than one row matches, SQL Server rejects the statement.
            executeRawSqlService.Execute($@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','View',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'View_Button'))", false);
            executeRawSqlService.Execute($@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Search in document title and metadata',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Document_Title_Text'))", false);
            executeRawSqlService.Execute($@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Search for ...',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Document_Search_For_Text'))", false);
            // The N prefix makes the literal Unicode so that letters such as ą and ö are stored
            // intact; the English values above are plain ASCII and do without it.
            executeRawSqlService.Execute($@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Podgląd',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'View_Button'))", false);
            executeRawSqlService.Execute($@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Wyszukuj w tytule dokumentu i metadanych',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Document_Title_Text'))", false);
            executeRawSqlService.Execute($@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Szukaj ...',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Document_Search_For_Text'))", false);
            executeRawSqlService.Execute($@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Visa',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'View_Button'))", false);
            executeRawSqlService.Execute($@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Sök i dokumenttitel och metadata',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Document_Title_Text'))", false);
            executeRawSqlService.Execute($@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Sök efter...',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Document_Search_For_Text'))", false);
        }
    }
}
