/*
 * Creates the Translation and TranslationValue tables. Each TranslationValue row points at a
 * Translation through its text TranslationId, and deleting a Translation cascades to its values.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1607608581 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1607608581;

        public Migration1607608581(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            // TranslationValue is created before the table it references. This order relies on the
            // database accepting a foreign key to a table that does not exist yet. With no column
            // list, the reference targets the primary key of Translation, which is Id.
            this.executeRawSqlService.Execute("CREATE TABLE TranslationValue (Id  integer primary key autoincrement unique, Language TEXT not null, Value TEXT, TranslationId TEXT , constraint FK_Translation foreign key (TranslationId) references Translation ON DELETE CASCADE);");

            // Id is text and is both unique and the primary key, and TranslationKey is unique as
            // well.
            this.executeRawSqlService.Execute("CREATE TABLE Translation (Id TEXT unique not null, TranslationKey Text not null unique, NavigationItemTitle TEXT, NavigationItemId INT, PortletContainerTitle TEXT, PortletContainerId INT, PortletTitle TEXT, PortletId INT, OriginalValue TEXT, TranslationType INT, primary key (Id));");
        }
    }
}
