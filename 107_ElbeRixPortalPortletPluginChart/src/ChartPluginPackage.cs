/*
 * Installs, upgrades and describes the Chart plugin as a package. Install runs raw SQL that
 * creates the chart schema, the Axis, Chart and Serie tables and their foreign keys, then records
 * the plugin in dbo.Plugin. Update asks the version service whether the plugin is already at
 * Version; if it is not, Update passes the installed version, the target version and all
 * registered chart migrations to the migration service. GetTranslatableObjectsById gathers a
 * portlet's chart title and series names for translation. Install and Update both return an empty
 * error list, so any failure has to arrive as an exception from the services they call.
 */
using System;
using System.Linq;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.PortletPlugin.Chart.DAL.Repositories;
using ElbeRix.Portal.PortletPlugin.Chart.Migrations;
using ElbeRix.Portal.DAL.Repositories;
using System.Collections.Generic;
using ElbeRix.Portal.Services.MultiLingual;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.PortletPlugin.Chart.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.Chart
{
    public class ChartPluginPackage : IPluginPackage
    {
        private readonly ChartUnitOfWork _chartUnitOfWork;
        private readonly PortalUnitOfWork _portalUnitOfWork;
        private readonly IVersionService _versionService;
        private readonly IMigrationService _migrationService;
        private readonly IEnumerable<IChartPluginMigration> _chartPluginMigrations;
        private readonly IExecuteRawSqlService _executeRawSqlService;

        /// <summary>
        /// Every dependency is required; a null one throws ArgumentNullException with that
        /// parameter's name.
        /// </summary>
        public ChartPluginPackage(ChartUnitOfWork chartUnitOfWork, PortalUnitOfWork portalUnitOfWork, IVersionService versionService, 
            IMigrationService migrationService, IEnumerable<IChartPluginMigration> chartPluginMigrations,
            IExecuteRawSqlService executeRawSqlService)
        {
            if (chartUnitOfWork == null)
                throw new ArgumentNullException("chartUnitOfWork");
            if (portalUnitOfWork == null)
                throw new ArgumentNullException("portalUnitOfWork");
            if (versionService == null)
                throw new ArgumentNullException("versionService");
            if (migrationService == null)
                throw new ArgumentNullException("migrationService");
            if (chartPluginMigrations == null)
                throw new ArgumentNullException("chartPluginMigrations");
            if (executeRawSqlService == null)
                throw new ArgumentNullException("executeRawSqlService");

            _chartUnitOfWork = chartUnitOfWork;
            _portalUnitOfWork = portalUnitOfWork;
            _versionService = versionService;
            _migrationService = migrationService;
            _chartPluginMigrations = chartPluginMigrations;
            _executeRawSqlService = executeRawSqlService;
        }

        public IList<IError> Install()
        {
            // The statements must run in this order: the schema before the tables, the Chart table
            // before the foreign keys that reference it, and each constraint before it is checked.
            var createSchraemaSql = "CREATE SCHEMA [chart] AUTHORIZATION [dbo]";

            var createAxisTableSql =
                        @"CREATE TABLE [chart].[Axis] (
                                            [Id]           INT IDENTITY (1, 1) NOT NULL,
                                            [EndOnTick]    BIT NULL,
                                            [TickInterval] INT NULL,
                                            [ChartId]      INT NOT NULL,
                                            PRIMARY KEY CLUSTERED ([Id] ASC),
                                            UNIQUE NONCLUSTERED ([Id] ASC)
                                        )";
            var createChartTableSql =
                        @"CREATE TABLE [chart].[Chart] (
                                                [Id]              INT            IDENTITY (1, 1) NOT NULL,
                                                [Title]           NVARCHAR (255) NULL,
                                                [PortletId]       INT            NULL,
                                                [LeftSideX]       BIT            NULL,
                                                [XAxisDataColumn] NVARCHAR (255) NULL,
                                                PRIMARY KEY CLUSTERED ([Id] ASC),
                                                UNIQUE NONCLUSTERED ([Id] ASC)
                                            )";
            var createSerieTableSql =
                        @"CREATE TABLE [chart].[Serie] (
                                                [Id]            INT            IDENTITY (1, 1) NOT NULL,
                                                [Name]          NVARCHAR (255) NULL,
                                                [Type]          INT            NULL,
                                                [DataSetColumn] NVARCHAR (255) NULL,
                                                [Colour]        NVARCHAR (255) NULL,
                                                [ChartId]       INT            NOT NULL,
                                                PRIMARY KEY CLUSTERED ([Id] ASC),
                                                UNIQUE NONCLUSTERED ([Id] ASC)
                                            )";

            // The keys are added WITH NOCHECK, so existing rows are not validated at creation. The
            // two CHECK CHECK CONSTRAINT statements that follow then validate the rows and enable
            // the constraints.
            var createAxisForeignKeySql =
                "ALTER TABLE [chart].[Axis] WITH NOCHECK ADD CONSTRAINT [FK46524A2C1C5E420E] FOREIGN KEY ([ChartId]) REFERENCES [chart].[Chart] ([Id])";
            var createSerieForeignKeySql =
                "ALTER TABLE [chart].[Serie] WITH NOCHECK ADD CONSTRAINT [FK4799D8181C5E420E] FOREIGN KEY ([ChartId]) REFERENCES [chart].[Chart] ([Id])";

            var checkAxisConstraintSql =
                "ALTER TABLE [chart].[Axis] WITH CHECK CHECK CONSTRAINT [FK46524A2C1C5E420E]";
            var checkSerieConstraintSql =
                "ALTER TABLE [chart].[Serie] WITH CHECK CHECK CONSTRAINT [FK4799D8181C5E420E]";

            var addPluginToListOfPluginsSql = "INSERT [dbo].[Plugin] ([Code], [Description], [Version]) VALUES (N'Chart', N'Chart', N'5.10.0.0')";

            _executeRawSqlService.Execute(createSchraemaSql, false);
            _executeRawSqlService.Execute(createAxisTableSql, false);
            _executeRawSqlService.Execute(createChartTableSql, false);
            _executeRawSqlService.Execute(createSerieTableSql, false);
            _executeRawSqlService.Execute(createAxisForeignKeySql, false);
            _executeRawSqlService.Execute(createSerieForeignKeySql, false);
            _executeRawSqlService.Execute(checkAxisConstraintSql, false);
            _executeRawSqlService.Execute(checkSerieConstraintSql, false);
            _executeRawSqlService.Execute(addPluginToListOfPluginsSql, false);
        
            return new List<IError>();
        }

        public IList<IError> Update()
        {
            // Nothing is migrated when the version service reports the plugin is already at
            // Version.
            if (_versionService.IsPluginUpToDate(Code, Version)) return new List<IError>();

            string installedVersion = _versionService.GetPluginInstalledVersion(Code);

            _migrationService.Execute(installedVersion, Version, _chartPluginMigrations);
            
            return new List<IError>();
        }

        /// <summary>
        /// This code is the key for both version lookups, and it matches the Code value inserted
        /// into dbo.Plugin.
        /// </summary>
        public string Code
        {
            get { return "Chart"; }
        }

        public string Description
        {
            get { return "A portlet which allows display of data from an SQL as a chart"; }
        }

        /// <summary>
        /// This target version for Update equals
        /// ChartPluginMigration5_10_1To5_10_2_0.MigrationVersion.
        /// </summary>
        public string Version
        {
            get { return "5.10.2.0"; }
        }

        /// <summary>
        /// Builds a map from translation code to text for the portlet with the given id. It holds
        /// one entry for the chart title, keyed by the portlet's code, and one entry per series,
        /// keyed by that series' Code.
        /// </summary>
        public IReadOnlyDictionary<string, string> GetTranslatableObjectsById(int id)
        {
            var translatableObjects = new Dictionary<string, string>();

            var portlet = _portalUnitOfWork.PortletRepository.GetById(id);
            // Single throws if the portlet has no chart or more than one.
            var chart = _chartUnitOfWork.ChartsRepository.Get().Single(x => x.PortletId == id);

            translatableObjects.Add(TranslationCodes.Title(portlet.Code), chart.Title);

            foreach (var serie in chart.Series)
            {
                // Dictionary.Add throws ArgumentException if two entries produce the same
                // translation code.
                translatableObjects.Add(TranslationCodes.SerieName(serie.Code), serie.Name);
            }

            return translatableObjects;
        }

        public IList<IError> Uninstall()
        {
            // Uninstalling is not supported; every call throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
