/*
 * Adds one PortalProperty row that sets PortalBackgroundColor to '#D0EDB6' for the portal, as the
 * step to version 6.3.0.7.
 */
using System;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.MigrationEngine.Migration.Migrations
{
    public class PortalMigration6_3_0_6_0To6_3_0_7 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;

        public PortalMigration6_3_0_6_0To6_3_0_7(IExecuteRawSqlService executeRawSqlService)
        {
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public Version MigrationVersion => new Version(6, 3, 0, 7);

        public void Execute()
        {
            // Id is left out so the table generates it, and PortalId comes from a scalar subquery
            // on Portal, which yields NULL if Portal has no rows.
            executeRawSqlService.Execute("INSERT INTO [PortalProperty] ([PropertyKey], [PropertyValue], [PortalId]) VALUES ('PortalBackgroundColor', '#D0EDB6', (select Id from [Portal]))");
        }
    }
}
