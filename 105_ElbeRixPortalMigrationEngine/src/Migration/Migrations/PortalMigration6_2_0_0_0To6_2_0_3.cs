using System;

using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Services;

// ReSharper disable once CheckNamespace
namespace ElbeRix.Portal.MigrationEngine.Migration.Migrations
{
    public class PortalMigration6_2_0_0_0To6_2_0_3 : IMigration
    {
        private readonly IExecuteRawSqlServerService executeRawSqlService;

        /// <inheritdoc />
        public PortalMigration6_2_0_0_0To6_2_0_3(IExecuteRawSqlServerService executeRawSqlService)
        {
            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException(nameof(executeRawSqlService));
            }

            this.executeRawSqlService = executeRawSqlService;
        }

        public Version MigrationVersion => new Version(6, 2, 0, 3);

        public void Execute()
        {
            // With no 'Demo' row, the EXISTS check skips the DELETE; with several, all of them are
            // removed.
            this.executeRawSqlService.Execute(
                @"IF EXISTS (SELECT
                                                         *
                                                   FROM
                                                         Plugin
                                                   WHERE
                                                         Code = 'Demo')
                                    BEGIN
                                       DELETE from Plugin where Code='Demo'
                                    END");
        }
    }
}
