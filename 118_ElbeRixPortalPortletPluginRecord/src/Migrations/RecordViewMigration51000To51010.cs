/*
 * Seeds translation entries in the database. Each entry is a Translation row keyed by Code, plus
 * one TranslationValue row per language (en, pl, sv) that points back to it through its Id.
 * Execute sends each statement separately through the injected raw-SQL service. It always creates
 * the parent Translation row before that entry's values, because each value finds its
 * TranslationId by Code. The Edit, Save and Workflows entries are inserted without checks. Cancel
 * and the four pagination entries are wrapped in IF NOT EXISTS, so existing rows are skipped.
 */
using ElbeRix.Portal.Interfaces;
using System;
using System.Web;

namespace ElbeRix.Portal.PortletPlugin.RecordView.Migrations
{
    /// <summary>
    /// Exposes a version and an Execute step through IMigration and keeps no state other than the
    /// SQL service it was given.
    /// </summary>
    public class RecordViewMigration51000To51010 : IMigration
    {
        /// <summary>
        /// Only dependency. Every statement in Execute reaches it as a complete raw SQL string,
        /// with all values written inline rather than passed as parameters.
        /// </summary>
        private readonly IExecuteRawSqlServerService executeRawSqlService;

        /// <summary>
        /// Rejects a null service at construction, so a missing registration fails here rather than
        /// on the first call to Execute.
        /// </summary>
        public RecordViewMigration51000To51010(IExecuteRawSqlServerService executeRawSqlService)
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
                return new Version(5, 10, 01, 01);
            }
        }

        /// <summary>
        /// Statement order matters because each TranslationValue insert resolves its TranslationId
        /// with a scalar subquery on Code. If no row has that code the subquery yields NULL. If the
        /// code exists more than once, SQL Server raises an error because the subquery returned
        /// several values.
        /// </summary>
        public void Execute()
        {
            // These three inserts have no existence check, so they assume Edit_Button, Save_Button
            // and Workflows are not present yet. A rerun would try to add them again.
            // TranslationType 0 is used for every row this migration writes.
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Edit_Button','Edit')", suppressExceptions: false);
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Save_Button','Save')", suppressExceptions: false);
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Workflows','Workflows')", suppressExceptions: false);

            // The English values repeat the OriginalValue texts. Each relies on the matching
            // Translation insert above having run, otherwise its TranslationId resolves to NULL.
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Edit',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Edit_Button'))", suppressExceptions: false);
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Save',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Save_Button'))", suppressExceptions: false);
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Workflows',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Workflows'))", suppressExceptions: false);

            // The N prefix makes these nvarchar literals, so non-ASCII characters keep their form
            // whatever the database code page is. The pl text for Workflows stays the English
            // word.
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Edytuj',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Edit_Button'))", suppressExceptions: false);
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Zapisz',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Save_Button'))", suppressExceptions: false);
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Workflows',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Workflows'))", suppressExceptions: false);

            // Flöden contains ö, which is one place where the Unicode N prefix is needed for the
            // text to be stored unchanged.
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Editera',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Edit_Button'))", suppressExceptions: false);
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Spara',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Save_Button'))", suppressExceptions: false);
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Flöden',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Workflows'))", suppressExceptions: false);

            // From here on every statement is guarded by IF NOT EXISTS, so running this against a
            // database that already holds the code inserts nothing twice. Cancel_Button gets its
            // parent row first for the same lookup reason as the entries above.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Cancel_Button' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Cancel_Button','Cancel')
                                            END", suppressExceptions: false);

            // The guard is per language and per translation, matching both Language and the Id
            // found by Code, so an existing pl row does not block this en insert. If the parent
            // row were absent, TranslationId = NULL is never true, NOT EXISTS passes and the
            // insert runs with a NULL TranslationId.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                                (   SELECT  1
                                                    FROM     [dbo].[TranslationValue]
                                                    WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button')
                                                )
                                                BEGIN
                                                    INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Cancel',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button'))
                                                END", suppressExceptions: false);


            // Same guard as the en block, checked for 'pl'; Anuluj is stored as a Unicode literal.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                                (   SELECT  1
                                                    FROM     [dbo].[TranslationValue]
                                                    WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button')
                                                )
                                                BEGIN
                                                    INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Anuluj',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button'))
                                                END", suppressExceptions: false);


            // Skipped if any sv row already points at Cancel_Button, even one with different text,
            // so existing translations are never overwritten or updated.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                                (   SELECT  1
                                                    FROM     [dbo].[TranslationValue]
                                                    WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button')
                                                )
                                                BEGIN
                                                    INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Avbryt',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button'))
                                                END", suppressExceptions: false);

            // Pagination Buttons - Last
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_Last' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_Last','Last')
                                            END", suppressExceptions: false);

            // Each pagination entry follows the same pattern: a guarded parent insert, then
            // guarded en, pl and sv values. The parent must come first or these lookups resolve to
            // NULL.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Last',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last'))
                                            END", suppressExceptions: false);

            // Ostatnia has no special characters but keeps the N prefix used on every non-English
            // value.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Ostatnia',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last'))
                                            END", suppressExceptions: false);

            // Example: on a second run the Pagination_Last lookup returns the existing Id and the
            // sv row from the first run matches. NOT EXISTS is then false and nothing is inserted.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Sista',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last'))
                                            END", suppressExceptions: false);


            // Pagination Buttons - Next
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_Next' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_Next','Next')
                                            END", suppressExceptions: false);

            // Same guarded pattern for Pagination_Next. The parent insert just above must have
            // produced a row for this lookup to find an Id.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Next',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next'))
                                            END", suppressExceptions: false);

            // Następna contains ę. Without the N prefix that character could be replaced when the
            // database code page lacks it.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Następna',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next'))
                                            END", suppressExceptions: false);

            // Nästa contains ä and also depends on the Unicode literal.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Nästa',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next'))
                                            END", suppressExceptions: false);

            // Pagination Buttons - Prev
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_Prev' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_Prev','Previous')
                                            END
                                        ", suppressExceptions: false);

            // The code here is Pagination_Prev, while OriginalValue and this en value are
            // 'Previous', so lookups must use the code and not the text.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Previous',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev'))
                                            END", suppressExceptions: false);

            // Polish value for Previous, guarded per language like the others.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Poprzednia',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev'))
                                            END", suppressExceptions: false);

            // Föregående has two non-ASCII characters, which are kept intact by the N literal.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Föregående',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev'))
                                            END", suppressExceptions: false);


            // Pagination Buttons - First
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_First' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_First','First')
                                            END
                                        ", suppressExceptions: false);

            // The trailing whitespace after END in the parent statement above has no effect on
            // T-SQL, so this lookup behaves like the others.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','First',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First'))
                                            END", suppressExceptions: false);

            // Skipped when any pl row for Pagination_First already exists, whatever its text.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Pierwsza',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First'))
                                            END", suppressExceptions: false);

            // Final statement. Once the whole sequence completes, every code this migration
            // touches has an en, a pl and an sv row.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Första',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First'))
                                            END", suppressExceptions: false);
        }
    }
}
