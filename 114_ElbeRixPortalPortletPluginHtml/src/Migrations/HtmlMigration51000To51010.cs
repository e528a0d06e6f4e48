/*
 * Adds the Html plugin's two commands and four pagination labels (Last, Next, Previous and First),
 * each label with values for the en, pl and sv languages. Execute runs its statements one at a
 * time in a fixed order: first the two Command inserts, then, for each label, its Translation row
 * followed by its three TranslationValue rows. Every translation statement is wrapped in IF NOT
 * EXISTS, so a row that is already present is left as it is. The Command inserts depend on a
 * Plugin row with Code 'Html', as written by HtmlPluginPackage.Install. MigrationVersion reports
 * 5.10.1.1.
 */
using ElbeRix.Portal.Interfaces;
using System;

namespace ElbeRix.Portal.PortletPlugin.Html.Migrations
{
    public class HtmlMigration51000To51010 : IMigration
    {
        /// <summary>
        /// Every statement in Execute goes through this service, one call per statement, so each
        /// batch's IF NOT EXISTS check and its insert are sent together in a single call.
        /// </summary>
        private readonly IExecuteRawSqlServerService executeRawSqlService;
        /// <summary>
        /// A null service fails here with ArgumentNullException, so Execute can use the field
        /// without further checks.
        /// </summary>
        public HtmlMigration51000To51010(IExecuteRawSqlServerService executeRawSqlService)
        {
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException(nameof(executeRawSqlService));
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

        public void Execute()
        {
            // With no column list, the three values fill the Command table's insertable columns in
            // declared order, unlike Install, which names Code, CommandType and PluginId. PluginId
            // comes from a subquery on Code 'Html', which yields NULL when no such Plugin row
            // exists.
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[Command] VALUES ('onRowSelected',0, (SELECT Id from Plugin where Code = 'Html'))");
            // Same shape as the previous insert; the two Command rows differ only in Code.
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[Command] VALUES ('onRefresh',0, (SELECT Id from Plugin where Code = 'Html'))");

            // Each label is added in two stages: a Translation row identified by Code, then one
            // TranslationValue per language. The Translation statement must run first, because
            // every value statement finds its TranslationId by looking that Code up. When the Code
            // already exists, the insert is skipped and the existing row is reused.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_Last' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_Last','Last')
                                            END");

            // The check is per label and per language, so an existing en value for Pagination_Last
            // is kept unchanged, even if it differs from 'Last'.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Last',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last'))
                                            END");
            // The N prefix makes the literal nvarchar, so letters outside ASCII in the pl and sv
            // values are kept as typed in the statement text.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Ostatnia',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last'))
                                            END");

            // Third language for Pagination_Last. Like the others, its existence check matches
            // both Language and the TranslationId looked up by Code.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Sista',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last'))
                                            END");


            // Pagination_Next repeats the Pagination_Last pattern: the Translation row first, with
            // OriginalValue 'Next', then its en, pl and sv values.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_Next' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_Next','Next')
                                            END");

            // TranslationId is looked up twice, once in the check and once in the insert. Both
            // lookups resolve to the Pagination_Next row created or found by the statement just
            // before.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Next',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next'))
                                            END");
            // The pl value contains a letter outside ASCII, which is where the N prefix matters.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Następna',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next'))
                                            END");

            // The sv value for Pagination_Next is skipped when an sv row for this label already
            // exists.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Nästa',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next'))
                                            END");

            // The Code suffix is 'Prev' while OriginalValue is 'Previous', so the value statements
            // below must look up Code 'Pagination_Prev', not the display text. The trailing
            // whitespace inside this batch has no effect.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                                (   SELECT  1
                                                    FROM     [dbo].[Translation] 
                                                    WHERE   Code = 'Pagination_Prev' 
                                                )
                                                BEGIN
                                                    INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_Prev','Previous')
                                                END
                                            ");

            // The en value repeats the OriginalValue 'Previous' as a TranslationValue row, so the
            // en text exists both on the Translation row and in the per-language rows.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Previous',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev'))
                                            END");
            // Guarded by Language 'pl' and the Pagination_Prev Id, independently of the en and sv
            // rows.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Poprzednia',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev'))
                                            END");

            // The sv value for Pagination_Prev is stored through an N literal because it contains
            // letters outside ASCII.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Föregående',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev'))
                                            END");

            // Final label in the sequence. Its batch has the same shape as the Pagination_Prev
            // one, including the trailing whitespace before the closing quote.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_First' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_First','First')
                                            END
                                        ");

            // The en value for Pagination_First takes its TranslationId from the Translation row
            // handled by the preceding statement.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','First',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First'))
                                            END");
            // The pl value for Pagination_First is guarded the same way as the other pl rows.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Pierwsza',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First'))
                                            END");

            // Final statement. Once it has run, each of the four labels has a Translation row and
            // en, pl and sv values, whether inserted now or found already present.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Första',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First'))
                                            END");
        }
    }
}
