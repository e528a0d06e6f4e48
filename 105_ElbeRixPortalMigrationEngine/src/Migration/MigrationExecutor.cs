/*
 * Brings the portal database up to the current version, then validates portlet data and makes sure
 * translations exist. Execute first runs the version-ordered IMigration list for the SQL Server
 * unit of work, but only when that unit of work has a session and its version service reports it
 * as behind. It then installs plugin packages and runs the same list for the portal unit of work
 * if the portal is behind. Next it checks each stored portlet against the plugin package whose
 * Code matches its type and ensures translations. Finally it rolls back the SQL Server unit of
 * work and commits the portal unit of work unless SkipCommit was set.
 */
namespace ElbeRix.Portal.MigrationEngine.Migration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using ElbeRix.Portal.DAL.Entities.Portal;
    using ElbeRix.Portal.DAL.Repositories;
    using ElbeRix.Portal.DTO;
    using ElbeRix.Portal.Interfaces;
    using ElbeRix.Portal.PortletPlugin;
    using ElbeRix.Portal.Services;
    using ElbeRix.Portal.TranslationEngine;

    /// <summary>
    /// The migration executor.
    /// </summary>
    public class MigrationExecutor : IMigrationExecutor
    {
        private readonly ISqlServerVersionService sqlServerVersionService;
        /// <summary>
        /// Plugin packages whose Code is matched against each portlet's PortletType in
        /// VaidateModels.
        /// </summary>
        private readonly IEnumerable<IPluginPackage> packages;
        /// <summary>
        /// Shared by both migration paths; each path filters it against a stored Version property
        /// and runs the matches in ascending MigrationVersion order.
        /// </summary>
        private readonly IEnumerable<IMigration> portalMigrations;
        private readonly PortalUnitOfWork portalUnitOfWork;
        /// <summary>
        /// Used only when GetSession returns a session; this class flushes it after its migrations
        /// and rolls it back at the end, and never commits it.
        /// </summary>
        private readonly PortalSqlServerUnitOfWork portalSqlServerUnitOfWork;
        private readonly IVersionService versionService;
        private readonly IPluginPackageExecutor pluginPackageExecutor;
        private readonly ITranslateService<PortletDto> portletTranslateService;
        private readonly ITranslateService<PortalBaseDto> portalTranslateService;
        private readonly ITranslateService<TabBaseDto> tabTranslateService;
        private readonly ITranslateService<PortletContainerDto> portletContainerTranslateService;

        private bool skipCommit;

        /// <summary>
        /// Initializes a new instance of the <see cref="MigrationExecutor"/> class.
        /// </summary>
        /// <param name="portalUnitOfWork">
        /// The portal unit of work.
        /// </param>
        /// <param name="pluginPackageExecutor">
        /// The plugin package executor
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Exception
        /// </exception>
        public MigrationExecutor(
            PortalUnitOfWork portalUnitOfWork,
            IVersionService versionService,
            IEnumerable<IMigration> portalMigrations,
            IPluginPackageExecutor pluginPackageExecutor,
            ITranslateService<PortletDto> portletTranslateService,
            ITranslateService<PortalBaseDto> portalTranslateService,
            ITranslateService<TabBaseDto> tabTranslateService,
            ITranslateService<PortletContainerDto> portletContainerTranslateService,
            PortalSqlServerUnitOfWork portalSqlServerUnitOfWork,
            ISqlServerVersionService sqlServerVersionService,
            IEnumerable<IPluginPackage> packages)
        {
            // Every dependency is required; the first null one, checked in this order rather than
            // parameter order, throws ArgumentNullException.
            this.packages = packages ?? throw new ArgumentNullException(nameof(packages));
            this.sqlServerVersionService = sqlServerVersionService ?? throw new ArgumentNullException(nameof(sqlServerVersionService));
            this.portalMigrations = portalMigrations ?? throw new ArgumentNullException(nameof(portalMigrations));
            this.pluginPackageExecutor = pluginPackageExecutor ?? throw new ArgumentNullException(nameof(pluginPackageExecutor));
            this.portletTranslateService = portletTranslateService ?? throw new ArgumentNullException(nameof(portletTranslateService));
            this.portalTranslateService = portalTranslateService ?? throw new ArgumentNullException(nameof(portalTranslateService));
            this.tabTranslateService = tabTranslateService ?? throw new ArgumentNullException(nameof(tabTranslateService));
            this.portletContainerTranslateService = portletContainerTranslateService ?? throw new ArgumentNullException(nameof(portletContainerTranslateService));
            this.portalSqlServerUnitOfWork = portalSqlServerUnitOfWork ?? throw new ArgumentNullException(nameof(portalSqlServerUnitOfWork));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.versionService = versionService ?? throw new ArgumentNullException(nameof(versionService));
        }

        /// <summary>
        /// Executes the migration.
        /// </summary>
        /// <exception cref="Exception">
        /// Exception
        /// </exception>
        public void Execute()
        {
            // This path runs before plugin installation; with no session, neither this block nor
            // the final rollback runs.
            if (this.portalSqlServerUnitOfWork.GetSession() != null && !this.sqlServerVersionService.IsPortalUpToDate())
            {
                this.ExecuteSqlServerMigrations();
            }

            // Installation and the later validation and translation steps run on every call,
            // whether or not any migration ran.
            this.pluginPackageExecutor.Install();

            if (!this.versionService.IsPortalUpToDate())
            {
                this.ExecuteMigrations();
            }

            this.VaidateModels();
            this.EnsurePortalTranslations();
            this.EnsurePluginsTranslations();

            // An exception from any earlier step leaves Execute before this point, so neither the
            // rollback nor the commit happens.
            if (this.portalSqlServerUnitOfWork.GetSession() != null)
            {
                this.portalSqlServerUnitOfWork.Rollback();
            }

            if (!this.skipCommit)
            {
                this.portalUnitOfWork.Commit();
            }
        }

        /// <summary>
        /// Write-only and false by default; set it to true before Execute to leave the portal unit
        /// of work uncommitted.
        /// </summary>
        public bool SkipCommit
        {
            set => this.skipCommit = value;
        }

        /// <summary>
        /// Executes the migrations.
        /// </summary>
        /// <exception cref="Exception">
        /// Exception
        /// </exception>
        private void ExecuteMigrations()
        {
            var version = Version.Parse(this.portalUnitOfWork.PortalPropertyRepository.Get().Single(x => x.PropertyKey == "Version").PropertyValue);
            // ToList evaluates the filter and sort once, before any migration executes.
            foreach (var migration in this.portalMigrations.Where(x => x.MigrationVersion > version).OrderBy(x => x.MigrationVersion).ToList())
            {
                migration.Execute();
            }

            // The property is read again and set to CurrentVersion even when no migration matched.
            var p = this.portalUnitOfWork.PortalPropertyRepository
                .Get()
                .Single(x => x.PropertyKey == "Version");
            p.PropertyValue = this.versionService.CurrentVersion.ToString();

            this.portalUnitOfWork.PortalPropertyRepository.Update(p);
        }

        private void ExecuteSqlServerMigrations()
        {
            // Same lookup and exceptions as ExecuteMigrations, but read through the SQL Server
            // unit of work.
            var p = this.portalSqlServerUnitOfWork.PortalPropertyRepository.Get().Single(x => x.PropertyKey == "Version");

            var version = Version.Parse(p.PropertyValue);

            foreach (var migration in this.portalMigrations.Where(x => x.MigrationVersion > version && x.MigrationVersion <= this.sqlServerVersionService.CurrentVersion).OrderBy(x => x.MigrationVersion).ToList())
            {
                migration.Execute();
            }

            // One flush after all migrations; this path writes no Version value.
            portalSqlServerUnitOfWork.Flush();
        }

        /// <summary>
        /// Make the required translations available in the system.
        /// </summary>
        private void EnsurePortalTranslations()
        {
            // Portal, tab and portlet container translations are ensured in that order, before the
            // portlet translations.
            this.portalTranslateService.EnsureTranslations();
            this.tabTranslateService.EnsureTranslations();
            this.portletContainerTranslateService.EnsureTranslations();
        }

        /// <summary>
        /// Make the plugins translations available in the system.
		/// </summary>
        private void EnsurePluginsTranslations()
        {
            this.portletTranslateService.EnsureTranslations();
		}


        /// <summary>
        /// Validate portlets save models with respective valid models.
        /// </summary>
        private void VaidateModels()
        {
            // Portlets are loaded once into a list, so the repository is queried once rather than
            // per package. Every package is compared with every portlet, so a portlet is validated
            // once for each package sharing its Code, and a portlet with no matching package is
            // not validated.
            var portlets = this.portalUnitOfWork.PortletRepository.Get().ToList();

            foreach (var package in this.packages)
            {
                foreach (var portlet in portlets)
                {
                    if (package.Code == portlet.PortletType)
                    {
                        package.ValidateModel(portlet.Id);
                    }
                }
            }
        }
    }
}
