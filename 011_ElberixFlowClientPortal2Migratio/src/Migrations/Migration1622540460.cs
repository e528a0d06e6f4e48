/*
 * Adds one PortalProperty row with key Breadcrumbs and the text value false through a raw SQL
 * insert.
 */
namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    using System;
    using Plugins.Interfaces;
    using Services;

    public class Migration1622540460 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1622540460;

        public Migration1622540460(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            // No existence check is made, so a second run adds another Breadcrumbs row.
            this.executeRawSqlService.Execute("INSERT INTO PortalProperty(PropertyKey, PropertyValue) VALUES (\"Breadcrumbs\", \"false\")");
        }
    }
}
