/*
 * Seeds the Table plugin's export dialog strings: five translation codes with their base text,
 * values for those codes in en, pl and sv, and then a Cancel_Button code with its three language
 * values. Each statement goes through the injected raw SQL service as its own call, in a fixed
 * order. The order matters because every TranslationValue row finds its parent through a subquery
 * on Translation.Code, so the Translation row for that code must already be inserted. Only the
 * Cancel_Button statements check for existing rows before inserting; all other statements insert
 * without checking.
 */
using ElbeRix.Portal.Interfaces;
using System;

namespace ElbeRix.Portal.PortletPlugin.Table.Migrations
{
    /// <summary>
    /// Implements IMigration by reporting a version and running a fixed list of SQL statements. Its
    /// only state is the SQL service.
    /// </summary>
    public class TableMigration51000To51010 : IMigration
    {
        private readonly IExecuteRawSqlServerService executeRawSqlService;

        /// <summary>
        /// A null service is rejected here, so Execute never has to check for it.
        /// </summary>
        public TableMigration51000To51010(IExecuteRawSqlServerService executeRawSqlService)
        {
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException("executeRawSqlService");
            }

            this.executeRawSqlService = executeRawSqlService;
        }

        public Version MigrationVersion
        {
            get
            {
                return new Version(5, 10, 1, 1);
            }
        }

        /// <summary>
        /// Statements run in the order they appear. Moving a TranslationValue insert above the
        /// Translation insert for its code would make its subquery find no row.
        /// </summary>
        public void Execute()
        {
            // Base rows all use TranslationType 0 and pair a code with its original text.
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Export_Button','Export')", false);
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'OK_Button','OK')", false);
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Export_Method_Question','Select an export method')", false);
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Export_Method_Text1','Full')", false);
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Export_Method_Text2','Current page')", false);

            // English values. Each subquery must match exactly one Translation row for its code,
            // because SQL Server raises an error when a scalar subquery returns more than one row.
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Export',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Button'))", false);
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','OK',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'OK_Button'))", false);
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Select an export method',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Question'))", false);
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Full',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Text1'))", false);
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Current page',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Text2'))", false);

            // Polish values use N'' literals, so their non-ASCII characters are sent as Unicode
            // rather than through the database code page.
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Eksportuj',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Button'))", false);
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'OK',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'OK_Button'))", false);
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Wybierz metod� eksportu',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Question'))", false);
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Wszystko',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Text1'))", false);
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Bie��ca strona',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Text2'))", false);

            // Swedish values, built the same way as the Polish ones.
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Exportera',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Button'))", false);
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'OK',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'OK_Button'))", false);
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'V�lj en exportmetod',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Question'))", false);
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Allt',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Text1'))", false);
            this.executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Aktuell sida',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Text2'))", false);

            // Cancel_Button is inserted only when no Translation row has that code yet, so an
            // existing row is kept and not duplicated.
            this.executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Cancel_Button' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Cancel_Button','Cancel')
                                            END", false);

            // Each Cancel_Button value is guarded on the pair of language and TranslationId. A
            // language already present for this code is skipped, while missing languages are still
            // added.
            this.executeRawSqlService.Execute(@"IF NOT EXISTS 
                                                (   SELECT  1
                                                    FROM     [dbo].[TranslationValue]
                                                    WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button')
                                                )
                                                BEGIN
                                                    INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Cancel',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button'))
                                                END", false);
            // Same guarded insert, for the pl value.
            this.executeRawSqlService.Execute(@"IF NOT EXISTS 
                                                (   SELECT  1
                                                    FROM     [dbo].[TranslationValue]
                                                    WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button')
                                                )
                                                BEGIN
                                                    INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Anuluj',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button'))
                                                END", false);

            // Same guarded insert, for the sv value.
            this.executeRawSqlService.Execute(@"IF NOT EXISTS 
                                                (   SELECT  1
                                                    FROM     [dbo].[TranslationValue]
                                                    WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button')
                                                )
                                                BEGIN
                                                    INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Avbryt',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button'))
                                                END", false);
        }
    }
}
