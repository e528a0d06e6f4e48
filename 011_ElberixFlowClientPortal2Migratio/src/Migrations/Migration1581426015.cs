/*
 * Swaps the Row and Col values of each PortletContainer row, using a temporary copy table so both
 * originals stay readable while the two columns are overwritten.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    /// <summary>
    /// Migration to fix switched invalid values in the database, correcting them to the valid equivalents.
    /// </summary>
    public sealed class Migration1581426015 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public int MigrationTimeStamp => 1581426015;

        public Migration1581426015(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Execute()
        {
            // The copy stores each row's values already swapped, so a row with Row 3 and Col 1 is
            // copied as Col 3 and Row 1.
            executeRawSqlService.Execute("create table PortletContainerFixed as select Id, Row as Col, Col as Row from PortletContainer;");
            // Swapping in place would lose the original Col before Row is set; reading from the
            // copy avoids that, and the example row ends as Row 1, Col 3.
            executeRawSqlService.Execute("update PortletContainer set Col = (select Col from PortletContainerFixed where PortletContainerFixed.Id = PortletContainer.Id);");
            executeRawSqlService.Execute("update PortletContainer set Row = (select Row from PortletContainerFixed where PortletContainerFixed.Id = PortletContainer.Id);");
            executeRawSqlService.Execute("drop table PortletContainerFixed;");
        }
    }
}
