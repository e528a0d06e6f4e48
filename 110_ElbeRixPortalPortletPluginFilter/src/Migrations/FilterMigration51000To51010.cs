/*
 * Seeds translation rows for the Filter portlet's search button and pagination links in English,
 * Polish and Swedish through raw SQL run in a fixed order. Search_Button and its three values are
 * inserted unconditionally. The Pagination_Last, Pagination_Next, Pagination_Prev and
 * Pagination_First codes and their values are wrapped in IF NOT EXISTS checks, so only those
 * statements are skipped when matching rows are already present. Every TranslationValue insert
 * finds its parent through a subquery on Translation.Code, so each parent Translation row must be
 * written before its values.
 */
using System;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.Filter.Migrations
{
    /// <summary>
    /// Holds only the SQL service; Execute performs every statement in sequence, and no transaction
    /// is opened in this class.
    /// </summary>
    public class FilterMigration51000To51010 : IMigration
    {
        private readonly IExecuteRawSqlServerService executeRawSqlService;

        /// <summary>
        /// Rejects a null service up front, so Execute cannot fail later on a null reference.
        /// </summary>
        public FilterMigration51000To51010(IExecuteRawSqlServerService executeRawSqlService)
        {
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException(nameof(executeRawSqlService));
            }

            this.executeRawSqlService = executeRawSqlService;
        }

        public Version MigrationVersion => Version.Parse("5.10.1.1");

        /// <summary>
        /// Each Execute call sends one separate statement, and nothing here groups them, so their
        /// order alone keeps every parent Translation row ahead of the values that reference it.
        /// </summary>
        public void Execute()
        {
            // Inserted with no existence check, unlike the pagination statements below, so whether
            // a Search_Button row already exists is not tested here.
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Search_Button','Search')");
            // The scalar subquery resolves the Id written just above. SQL Server raises an error
            // if more than one Translation row has this code, and yields NULL if none does.
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Search',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Search_Button'))");
            // The N prefix makes the literal an nvarchar Unicode string. Every Polish and Swedish
            // value in this method uses this form, while the English values do not.
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Szukaj',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Search_Button'))");
            // 'Sök' contains ö, which the N prefix keeps as Unicode text instead of converting it
            // to the database's default code page.
            executeRawSqlService.Execute(@"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Sök',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Search_Button'))");
            // The Translation row is inserted only when no row with this Code is found, so a
            // Pagination_Last row that already exists is reused by the value inserts that follow.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_Last' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_Last','Last')
                                            END");
            // The check matches on both Language and the parent's Id. For example, if an 'en'
            // value for Pagination_Last exists, this insert is skipped, while a missing 'pl' value
            // is still added by the next statement.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Last',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last'))
                                            END");
            // This runs after the parent insert so the subquery finds an Id. Without the parent,
            // the subquery gives NULL, TranslationId = NULL is never true, the check passes, and
            // the insert goes ahead with a NULL TranslationId.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Ostatnia',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last'))
                                            END");
            // Same guard for 'sv'; 'Sista' is plain ASCII but still carries the N prefix used for
            // the other non-English values.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Sista',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last'))
                                            END");
            // Starts the Pagination_Next group, which repeats the pattern of one Translation row
            // followed by three values, with OriginalValue 'Next'.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_Next' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_Next','Next')
                                            END");
            // The English value equals the OriginalValue 'Next' but is still stored as its own
            // TranslationValue row keyed by Language 'en'.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Next',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next'))
                                            END");
            // 'Następna' contains ę, which relies on the N prefix to be stored as Unicode.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Następna',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next'))
                                            END");
            // 'Nästa' contains ä; the guard and subquery are the same as in the Polish statement
            // apart from Language.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Nästa',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next'))
                                            END");
            // Pagination_Prev's code differs from its OriginalValue 'Previous'. The whitespace
            // after END is part of the batch text and does not change the statement.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_Prev' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_Prev','Previous')
                                            END
                                        ");
            // The English text 'Previous' matches the OriginalValue, not the shorter code; the
            // parent is still found by Code 'Pagination_Prev'.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Previous',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev'))
                                            END");
            // The Polish value 'Poprzednia' is attached to Pagination_Prev through the same Code
            // subquery used in the check above it.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Poprzednia',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev'))
                                            END");
            // 'Föregående' contains ö and å, both kept by the N prefix.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Föregående',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev'))
                                            END");
            // Pagination_First is the last group; as with the others, its Translation insert must
            // stay ahead of the three value inserts that reference it by Code.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_First' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_First','First')
                                            END
                                        ");
            // The English value 'First' is added only when Pagination_First has no 'en' row yet.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','First',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First'))
                                            END");
            // 'Pierwsza' goes in only if no Polish value is linked to the Pagination_First Id.
            executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Pierwsza',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First'))
                                            END");
            // 'Första' contains ö; this is the final statement, so once it runs all three
            // languages exist for every pagination code.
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
