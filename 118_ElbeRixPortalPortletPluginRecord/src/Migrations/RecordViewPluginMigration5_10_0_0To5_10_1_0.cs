/*
 * Adds button, workflow and pagination labels in English, Polish and Swedish to the database, as
 * the migration that carries this plugin to version 5.10.1.0. The constructor stores a raw SQL
 * service, and Execute passes a fixed series of INSERT statements through it, one call per
 * statement, in the order written. Rows go into two tables: Translation holds a code with its
 * default English text, and TranslationValue holds one row per language for that code. Each value
 * row finds its parent by a subquery on Code, so every parent insert comes before the value rows
 * that point to it. The first three codes are inserted with no check, while the Cancel and
 * pagination codes are guarded by IF NOT EXISTS so rows already present are left as they are.
 */
using System;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.PortletPlugin.RecordView.Migrations
{
    /// <summary>
    /// Implements IRecordViewPluginMigration. The migration holds no state except the SQL service,
    /// and MigrationVersion names the version this step migrates to.
    /// </summary>
    public class RecordViewPluginMigration5_10_0_0To5_10_1_0 : IRecordViewPluginMigration
    {
        /// <summary>
        /// Every statement in Execute goes through this service. It is set once in the constructor
        /// and never replaced.
        /// </summary>
        private readonly IExecuteRawSqlService _executeRawSqlService;

        /// <summary>
        /// Receives the SQL service by injection. A null service is rejected here, so Execute can
        /// call it without checking.
        /// </summary>
        public RecordViewPluginMigration5_10_0_0To5_10_1_0(IExecuteRawSqlService executeRawSqlService)
        {
            // Throwing at construction reports a missing dependency immediately, instead of as a
            // NullReferenceException on the first statement in Execute.
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException(nameof(executeRawSqlService));
            }
            _executeRawSqlService = executeRawSqlService;
        }

        /// <summary>
        /// The target version is a fixed string. This class never compares or parses it.
        /// </summary>
        public string MigrationVersion => "5.10.1.0";

        /// <summary>
        /// Each Execute call below sends one statement. This code opens no transaction of its own,
        /// so if one call throws, the statements already sent are not undone here and the later
        /// ones are never sent. The false passed with every statement is the same throughout and is
        /// not interpreted by this class.
        /// </summary>
        public void Execute()
        {
            // These three parent rows, for Edit_Button, Save_Button and Workflows, have no
            // existence check. Each run issues the inserts whatever rows are already in
            // Translation. TranslationType is 0 for every code this migration adds, and
            // OriginalValue holds the English text.
            _executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Edit_Button','Edit')", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Save_Button','Save')", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Workflows','Workflows')", false);
            // Each value row takes its TranslationId from a scalar subquery on Code, which is why
            // the three parent inserts above must run first. If no parent matched, the subquery
            // would yield NULL. If more than one Translation row had the same Code, SQL Server
            // would reject the statement because the subquery returns more than one value.
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Edit',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Edit_Button'))", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Save',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Save_Button'))", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Workflows',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Workflows'))", false);
            // The Polish and Swedish values use the N prefix, which makes them nvarchar literals.
            // Without it, characters outside the database code page, such as ą or ö, could be
            // altered when stored. The English literals contain only ASCII and do without it.
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Edytuj',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Edit_Button'))", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Zapisz',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Save_Button'))", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Workflows',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Workflows'))", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Editera',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Edit_Button'))", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Spara',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Save_Button'))", false);
            _executeRawSqlService.Execute("INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Flöden',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Workflows'))", false);

            // From here on, each code follows the same guarded pattern. First the parent
            // Translation row is inserted only if no row with that Code exists. Then one guarded
            // insert is issued for each of en, pl and sv. Running the migration again therefore
            // adds nothing for these codes. An existing Cancel_Button row keeps its current
            // OriginalValue, because the guard skips the insert rather than updating the row.
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Cancel_Button' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Cancel_Button','Cancel')
                                            END", false);
            // The guard tests for a value row with this Language and the Cancel_Button Id. For
            // example, if an 'en' row already exists and 'pl' does not, this statement inserts
            // nothing and the next one still adds the Polish row. The parent row was ensured by
            // the previous statement, so the subquery finds an Id here.
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                                (   SELECT  1
                                                    FROM     [dbo].[TranslationValue]
                                                    WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button')
                                                )
                                                BEGIN
                                                    INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Cancel',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button'))
                                                END", false);
            // This is the same guard as the English row, but keyed on 'pl'. Languages are checked
            // one by one, so a partial set of translations from earlier is completed rather than
            // skipped as a whole.
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                                (   SELECT  1
                                                    FROM     [dbo].[TranslationValue]
                                                    WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button')
                                                )
                                                BEGIN
                                                    INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Anuluj',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button'))
                                                END", false);
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                                (   SELECT  1
                                                    FROM     [dbo].[TranslationValue]
                                                    WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button')
                                                )
                                                BEGIN
                                                    INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Avbryt',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Cancel_Button'))
                                                END", false);

            // Pagination_Last starts the four pagination codes: Last, Next, Previous and First.
            // Each is added with the same parent-then-three-languages sequence used for
            // Cancel_Button.
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_Last' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_Last','Last')
                                            END", false);
            // The language check and the insert both use the same subquery for TranslationId, so
            // the row that is tested is the one that gets written.
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Last',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last'))
                                            END", false);
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Ostatnia',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last'))
                                            END", false);
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Sista',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Last'))
                                            END", false);

            // The Pagination_Next parent is guarded by Code alone. If a Pagination_Next row with
            // different English text already exists, that row is kept, and the value rows below
            // attach to it.
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_Next' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_Next','Next')
                                            END", false);
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Next',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next'))
                                            END", false);
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Następna',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next'))
                                            END", false);
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Nästa',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Next'))
                                            END", false);

            // This string, like the Pagination_First one, ends with a newline and indentation
            // after END. SQL Server ignores that trailing whitespace, so the statement behaves
            // like the others.
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_Prev' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_Prev','Previous')
                                            END
                                        ", false);
            // The English value repeats the default text from the parent row, Previous. The parent
            // row's OriginalValue and the 'en' TranslationValue are stored separately, and each
            // insert is guarded on its own.
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','Previous',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev'))
                                            END", false);
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Poprzednia',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev'))
                                            END", false);
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Föregående',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_Prev'))
                                            END", false);

            // Pagination_First is the last code this migration adds. Its order relative to the
            // other codes does not matter, because each code's value rows look up only their own
            // parent.
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[Translation] 
                                                WHERE   Code = 'Pagination_First' 
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[Translation] ([TranslationType],[Code],[OriginalValue]) VALUES (0,'Pagination_First','First')
                                            END
                                        ", false);
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'en' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('en','First',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First'))
                                            END", false);
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'pl' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('pl',N'Pierwsza',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First'))
                                            END", false);
            // This is the final statement of Execute. When it finishes, every guarded code has a
            // parent row plus an en, pl and sv value, unless a matching row already existed and
            // was left as it was.
            _executeRawSqlService.Execute(@"IF NOT EXISTS 
                                            (   SELECT  1
                                                FROM     [dbo].[TranslationValue]
                                                WHERE   Language = 'sv' AND TranslationId =  (SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First')
                                            )
                                            BEGIN
                                                INSERT INTO [dbo].[TranslationValue] ([Language],[Value],[TranslationId]) VALUES ('sv',N'Första',(SELECT Id FROM [dbo].[Translation] WHERE CODE = 'Pagination_First'))
                                            END", false);
        }
    }
}
