namespace ElbeRix.Portal.MigrationEngine.Migration.Migrations
{
    using System;

    using NHibernate.Util;

    using ElbeRix.Portal.DAL.Repositories;
    using ElbeRix.Portal.Interfaces;
    using ElbeRix.Portal.Services;

    public class PortalMigration6_1_3_0_0To6_1_3_1 : IMigration
    {
        private readonly PortalSqlServerUnitOfWork portalUnitOfWork;

        private readonly IExecuteRawSqlServerService executeRawSqlService;


        public PortalMigration6_1_3_0_0To6_1_3_1(
            PortalSqlServerUnitOfWork portalUnitOfWork,
            IExecuteRawSqlServerService executeRawSqlService)
        {
            if (portalUnitOfWork == null)
            {
                throw new ArgumentNullException(nameof(portalUnitOfWork));
            }

            if (executeRawSqlService == null)
            {
                throw new ArgumentNullException(nameof(executeRawSqlService));
            }

            this.portalUnitOfWork = portalUnitOfWork;
            this.executeRawSqlService = executeRawSqlService;
        }

        public Version MigrationVersion => new Version(6, 1, 3, 1);

        public void Execute()
        {
            // The column is added before the entities are loaded below; existing rows hold NULL
            // until the loop assigns them a value.
            this.executeRawSqlService.Execute(
                @"IF NOT EXISTS (SELECT
                                                         column_name
                                                   FROM
                                                         INFORMATION_SCHEMA.columns
                                                   WHERE
                                                         table_name = 'PortletContainer'
                                                         and column_name = 'GridColumnWidth')
                                    BEGIN
                                        ALTER TABLE [dbo].[PortletContainer]
                                        ADD GridColumnWidth int NULL
                                    END");

            // ForEach comes from NHibernate.Util. The loop only changes the loaded entities and
            // makes no Update or Flush call of its own;
            // MigrationExecutor.ExecuteSqlServerMigrations flushes its SQL Server unit of work
            // after all migrations.
            this.portalUnitOfWork.PortletContainerRepository.Get().ForEach(x => 
            {
                x.GridColumnWidth = 2;
            });
        }
    }
}
