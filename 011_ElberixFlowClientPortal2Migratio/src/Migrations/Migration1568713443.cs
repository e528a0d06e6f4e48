/*
 * Extends the portlet schema with two numeric columns, a Type on PortletContainer and a Size on
 * Portlet, each issued as its own ALTER statement.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1568713443 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1568713443;

        public Migration1568713443(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            // Existing containers receive Type 0 from the default, while existing portlets get a
            // null Size.
            executeRawSqlService.Execute("ALTER TABLE PortletContainer ADD Type NUMERIC DEFAULT 0");
            executeRawSqlService.Execute("ALTER TABLE Portlet ADD Size NUMERIC DEFAULT NULL");
        }
    }
}
