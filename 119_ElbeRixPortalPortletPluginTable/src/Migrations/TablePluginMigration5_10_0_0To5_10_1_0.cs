/*
 * Seeds translations for the table plugin's export dialog: five Translation rows keyed by Code,
 * one TranslationValue per code for each of en, pl and sv, and then a Cancel_Button entry with its
 * three values. Each statement goes to the injected raw SQL service as a separate call in a fixed
 * order, because every value row finds its parent through the Id of the Translation row with the
 * same Code. The Cancel statements are guarded with IF NOT EXISTS, while the export statements
 * insert unconditionally.
 */
using System;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.Table.Migrations
{
    public class TablePluginMigration5_10_0_0To5_10_1_0 : ITablePluginMigration
    {
        readonly IExecuteRawSqlService _executeRawSqlService;

        public TablePluginMigration5_10_0_0To5_10_1_0(IExecuteRawSqlService executeRawSqlService)
        {
            // Rejecting null here makes a missing service fail when the migration is constructed,
            // rather than as a NullReferenceException on the first call inside Execute.
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException("executeRawSqlService");
            }
            _executeRawSqlService = executeRawSqlService;
        }

        public string MigrationVersion => "5.10.1.0";

        /// <summary>
        /// Every call passes ignoreIfExecutedEarlier: false, so the only duplicate protection
        /// written here is the IF NOT EXISTS check inside the Cancel statements.
        /// </summary>
        public void Execute()
        {

            // The five Translation rows are inserted first and unconditionally, so none of these
            // codes may already exist: a second row with the same Code would make the scalar
            // lookups below return two values, which SQL Server rejects with an error.
            _executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Export_Button','Export')", ignoreIfExecutedEarlier: false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'OK_Button','OK')", ignoreIfExecutedEarlier: false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Export_Method_Question','Select an export method')", ignoreIfExecutedEarlier: false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Export_Method_Text1','Full')", ignoreIfExecutedEarlier: false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Export_Method_Text2','Current page')", ignoreIfExecutedEarlier: false);


            //translations
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Export',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Button'))", ignoreIfExecutedEarlier: false);
            // Each value row takes its TranslationId from a subquery on Code, so it finds its
            // parent only because the Translation inserts above ran first; if the code were
            // missing, the subquery would yield NULL.
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','OK',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'OK_Button'))", ignoreIfExecutedEarlier: false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Select an export method',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Question'))", ignoreIfExecutedEarlier: false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Full',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Text1'))", ignoreIfExecutedEarlier: false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Current page',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Text2'))", ignoreIfExecutedEarlier: false);


            // Polish values use N'' literals so the text is sent as Unicode nvarchar instead of
            // being converted to the database code page; the English rows above use plain
            // literals, which is enough for ASCII text.
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Eksportuj',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Button'))", ignoreIfExecutedEarlier: false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'OK',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'OK_Button'))", ignoreIfExecutedEarlier: false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Wybierz metodê eksportu',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Question'))", ignoreIfExecutedEarlier: false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Wszystko',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Text1'))", ignoreIfExecutedEarlier: false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Bie¿¹ca strona',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Text2'))", ignoreIfExecutedEarlier: false);


            // Swedish rows follow the same one-per-code pattern, with N'' literals so the accented
            // characters in the question text survive.
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Exportera',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Button'))", ignoreIfExecutedEarlier: false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'OK',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'OK_Button'))", ignoreIfExecutedEarlier: false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Välj en exportmetod',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Question'))", ignoreIfExecutedEarlier: false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Allt',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Text1'))", ignoreIfExecutedEarlier: false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Aktuell sida',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Export_Method_Text2'))", ignoreIfExecutedEarlier: false);


            //Cancel
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Cancel_Button' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Cancel_Button','Cancel')
                                            END"
            , ignoreIfExecutedEarlier: false);
            

            // The Cancel_Button Translation row above is inserted only if no row with that code
            // exists, so an existing row is reused; each language value is likewise inserted only
            // when that language has no value for the code yet, so these statements can run
            // against a database that already holds some of them.
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                                (   SELECT  1
                                                    FROM     [dbo].[TranslationValue]
                                                    WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button')
                                                )
                                                BEGIN
                                                    INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Cancel',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button'))
                                                END"
            , ignoreIfExecutedEarlier: false);

            // Same guard for Polish: the EXISTS check and the insert look up the same
            // Cancel_Button Id, so an existing pl value is left unchanged rather than duplicated.
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                                (   SELECT  1
                                                    FROM     [dbo].[TranslationValue]
                                                    WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button')
                                                )
                                                BEGIN
                                                    INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Anuluj',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button'))
                                                END"
            , ignoreIfExecutedEarlier: false);

            // Swedish value last; unlike the export codes, running the Cancel statements again
            // adds nothing once the en, pl and sv values exist.
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                                (   SELECT  1
                                                    FROM     [dbo].[TranslationValue]
                                                    WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button')
                                                )
                                                BEGIN
                                                    INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Avbryt',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button'))
                                                END"
            , ignoreIfExecutedEarlier: false);

        }

    }
}
