/*
 * Adds the Theme portal property with the starting value Light, as a single INSERT run through the
 * injected raw-SQL service.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1568291140 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1568291140;

        public Migration1568291140(IExecuteRawSqlService executeRawSqlService)
        {
            // Fails fast with ArgumentNullException when no service is given, so Execute can use
            // the field without checking it.
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            executeRawSqlService.Execute("INSERT INTO [PortalProperty] ([PropertyKey], [PropertyValue]) " +
                                         "VALUES ('Theme', " +
                                         "'Light')");
        }
    }
}
