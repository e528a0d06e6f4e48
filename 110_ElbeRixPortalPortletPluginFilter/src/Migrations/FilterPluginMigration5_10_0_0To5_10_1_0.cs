/*
 * Seeds localisation rows for a search button and four pagination labels by sending twenty raw SQL
 * statements through an injected execution service. Each label gets one row in the Translation
 * table, keyed by its code. It then gets one TranslationValue row per language (en, pl, sv), which
 * finds its parent by looking that code up again. Because of that lookup, every Translation insert
 * has to run before the value inserts that reference it. The search button statements insert
 * without any check, while every pagination statement first checks whether its row already exists,
 * so only the pagination part can be rerun without adding rows.
 */
using System;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.Filter.Migrations
{
    /// <summary>
    /// Reports its version through MigrationVersion and does all its work in Execute; the SQL
    /// service is the only state it holds.
    /// </summary>
    public class FilterPluginMigration5_10_0_0To5_10_1_0 : IFilterPluginMigration
    {
        /// <summary>
        /// Set once in the constructor and used by every statement in Execute.
        /// </summary>
        private readonly IExecuteRawSqlService _executeRawSqlService;

        /// <summary>
        /// Rejects a null service up front, so Execute never has to check it.
        /// </summary>
        public FilterPluginMigration5_10_0_0To5_10_1_0(IExecuteRawSqlService executeRawSqlService)
        {
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException(nameof(executeRawSqlService));
            }
            _executeRawSqlService = executeRawSqlService;
        }

        public string MigrationVersion
        {
            get { return "5.10.1.0"; }

        }

        /// <summary>
        /// Runs the statements strictly in sequence. Within each label, the parent row comes first
        /// and the en, pl and sv values follow, and that order is what lets the value subqueries
        /// find the parent Id.
        /// </summary>
        public void Execute()
        {
            // Has no existence check, so each run adds another Translation row with code
            // Search_Button. The TranslationType value 0 is passed as is, the same as for every
            // other label here.
            _executeRawSqlService.Execute(
                @"INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Search_Button','Search')"
                , false);

            // The scalar subquery returns the Id of the Search_Button row inserted just above. If
            // no row with that code exists, it yields NULL for TranslationId. Like its parent
            // insert, this statement has no check and adds a row on each run.
            _executeRawSqlService.Execute(
                @"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Search',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Search_Button'))"
                , false);

            // The N prefix makes the literal Unicode, which the accented Polish and Swedish values
            // further down rely on. Without it, characters outside the database code page can be
            // replaced when the text is stored.
            _executeRawSqlService.Execute(
                @"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Szukaj',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Search_Button'))"
                , false);

            // Third and last language row for Search_Button; each run of these four statements
            // adds one parent row and three values.
            _executeRawSqlService.Execute(
                @"INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Sök',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Search_Button'))"
                , false);

            // From here on, each label follows the same guarded pattern. The Translation row is
            // inserted only if no row with that code exists, and each language value only if none
            // exists for that language and parent. Rerunning therefore leaves existing rows,
            // including any edited values, untouched.
            _executeRawSqlService.Execute(
            @"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_Last' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_Last','Last')
                                            END"
            , false);

            // The check matches on language and parent Id together, so an existing 'en' row for
            // another label does not block this one. If the parent row were missing, the subquery
            // gives NULL, the equality test matches nothing, and the insert would run with a NULL
            // TranslationId.
            _executeRawSqlService.Execute(
                @"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Last',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last'))
                                            END"
                , false);

            // Polish value for Pagination_Last. The check is per language, so a database that
            // already has the English row still gets this one.
            _executeRawSqlService.Execute(
                @"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Ostatnia',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last'))
                                            END"
                , false);

            // Swedish value; with it the Last label has all three languages, and on a rerun all
            // four Last statements do nothing.
            _executeRawSqlService.Execute(
                @"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Sista',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last'))
                                            END"
                , false);

            // Same guarded parent insert for the Next label; it must precede the three value
            // statements that look up its Id.
            _executeRawSqlService.Execute(
            @"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_Next' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_Next','Next')
                                            END"
    , false);

            // English value for Next, the same text as the OriginalValue stored on the parent row.
            _executeRawSqlService.Execute(
                @"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Next',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next'))
                                            END"
                , false);

            // The Polish text contains 'ę', one of the characters that needs the N-prefixed
            // literal to be stored intact.
            _executeRawSqlService.Execute(
                @"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Następna',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next'))
                                            END"
                , false);

            // Swedish value for Next; its 'ä' likewise depends on the Unicode literal.
            _executeRawSqlService.Execute(
                @"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Nästa',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next'))
                                            END"
                , false);

            // The code Pagination_Prev differs from its stored text 'Previous'. The value lookups
            // below must use the code, not the text.
            _executeRawSqlService.Execute(
                @"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_Prev' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_Prev','Previous')
                                            END
                                        "
                , false);

            // English value 'Previous', linked to its parent through the Pagination_Prev code.
            _executeRawSqlService.Execute(
                @"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Previous',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev'))
                                            END"
                , false);

            // Polish value for Prev, skipped if a 'pl' row already exists for this parent,
            // whatever its text.
            _executeRawSqlService.Execute(
                @"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Poprzednia',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev'))
                                            END"
                , false);

            // Swedish value for Prev; its 'ö' and 'å' need the Unicode literal.
            _executeRawSqlService.Execute(
                @"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Föregående',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev'))
                                            END"
                , false);

            // Last parent row in Execute, for the First label, with the same existence check on
            // Code alone.
            _executeRawSqlService.Execute(
                @"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_First' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_First','First')
                                            END
                                        "
                , false);

            // English value for First, inserted only when this parent has no 'en' row yet.
            _executeRawSqlService.Execute(
                @"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','First',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First'))
                                            END"
                , false);

            // Polish value for First. The existence check looks only at language and parent, so an
            // older row with different text is kept rather than replaced.
            _executeRawSqlService.Execute(
                @"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Pierwsza',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First'))
                                            END"
                , false);

            // Final statement: the Swedish value for First. After a full run, each of the four
            // pagination labels has a parent row and a value in each of the three languages,
            // whether or not they existed before.
            _executeRawSqlService.Execute(
                @"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Första',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First'))
                                            END"
                , false);
        }
    }
}
