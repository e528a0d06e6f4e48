/*
 * Brings the portal database up to date. If the portal does not exist yet, it first installs the
 * base tables. It then runs each pending migration in ascending timestamp order and records each
 * timestamp right after that migration runs. Finally it rewrites the stored portlet and
 * list-of-values configurations. The executor keeps no state of its own, and the order matters:
 * migrations come after installation, and the configuration pass reads the Portlet and Lov tables
 * that migrations create.
 */
using System;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;


namespace Elberix.Flow.Client.Portal2.MigrationEngine
{
    public class MigrationExecutor : IMigrationExecutor
    {
        private readonly IMigrationService migrationService;
        private readonly IPortletConfigurationManager portletConfigurationManager;
        private readonly IPortalService portalService;
        private readonly IPortalInstallation portalInstallation;

        public MigrationExecutor(IPortalService portalService, IPortalInstallation portalInstallation,
            IPortletConfigurationManager portletConfigurationManager, IMigrationService migrationService)
        {
            this.migrationService = migrationService ?? throw new ArgumentNullException(nameof(migrationService));
            this.portletConfigurationManager = portletConfigurationManager ?? throw new ArgumentNullException(nameof(portletConfigurationManager));
            this.portalService = portalService ?? throw new ArgumentNullException(nameof(portalService));
            this.portalInstallation = portalInstallation ?? throw new ArgumentNullException(nameof(portalInstallation));
        }

        public void Execute()
        {
            // Installation has to happen before the migration history is read, because Install
            // creates the Migration table that holds the executed timestamps.
            if (!portalService.Exists())
            {
                portalInstallation.Install();
            }

            var executedMigrations = migrationService.GetFromDatabase();
            var migrationsToExecute = migrationService.GetOrderedMigrationToExecute(executedMigrations);
            foreach (var migration in migrationsToExecute)
            {
                migration.Execute();
                // Each timestamp is added only after its migration's Execute returns. If a
                // migration throws, the loop stops, and neither that migration nor any later one
                // is added.
                migrationService.AddToDatabase(migration.MigrationTimeStamp);
            }

            // Runs after every pending migration because it counts rows in Portlet and Lov, and
            // those tables only exist once their migrations have run.
            portletConfigurationManager.EnsureConfigurations();
            
        }
    }
}
