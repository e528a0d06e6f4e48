using System;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Services.MultiLingual;
using ElbeRix.Portal.PortletPlugin.Chart.DAL.Entities;
using ElbeRix.Portal.PortletPlugin.Chart.DAL.Repositories;
using ElbeRix.Portal.DAL.Repositories;

namespace ElbeRix.Portal.PortletPlugin.Chart.Migrations
{
    public class ChartPluginMigration5_10_1To5_10_2_0 : IChartPluginMigration
    {
        private readonly IPortletPropertyService _portletPropertyService;
        private readonly ChartUnitOfWork _chartUnitOfWork;
        private readonly IExecuteRawSqlService _executeRawSqlService;

        /// <summary>
        /// A null dependency throws ArgumentNullException with that parameter's name.
        /// </summary>
        public ChartPluginMigration5_10_1To5_10_2_0(IPortletPropertyService portletPropertyService, ChartUnitOfWork chartUnitOfWork,
            IExecuteRawSqlService executeRawSqlService)
        {
            if (portletPropertyService == null)
                throw new ArgumentNullException("portletPropertyService");
            if (chartUnitOfWork == null)
                throw new ArgumentNullException("chartUnitOfWork");
            if (executeRawSqlService == null)
                throw new ArgumentNullException("executeRawSqlService");

            _portletPropertyService = portletPropertyService;
            _chartUnitOfWork = chartUnitOfWork;
            _executeRawSqlService = executeRawSqlService;
        }

        public string MigrationVersion
        {
            get { return "5.10.2.0"; }
        }

        public void Execute()
        {
            // DEFAULT newsequentialid() fills the new NOT NULL column for rows already present, so
            // existing series get a Guid without a separate update statement.
            var migrationSql = "ALTER TABLE [chart].[Serie] ADD Code UNIQUEIDENTIFIER DEFAULT newsequentialid() NOT NULL";
            _executeRawSqlService.Execute(migrationSql, true);
        }
    }
}
