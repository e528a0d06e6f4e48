/*
 * Brings a server data source up to date by running each code-defined migration whose identifier
 * is not yet recorded in the data source's migration store. The migrations run in the order of the
 * static list. Each migration is recorded right after it executes. Any failure is logged and
 * rethrown, and that ends the run, so later migrations wait for the next call.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DataSource.Migration.Items;
using ElbeRix.Framework.Diagnostic.Log;


namespace ElbeRix.Flow.Server.DataSource.Migration
{
    public class DataSourceMigrator
    {
        static DataSourceMigrator()
        {
            // List order is execution order. A new migration needs its own unique
            // MigrationIdentifier, or it is treated as already applied.
            CodeMigrations = new List<IMigration>()
            {
                new DefaultApplicationShortNameMigration(),
                new CalculatedProcessIdentityMigration(),
                new DefaultThemeMigration(),
                new DefaultLogoMigration(),
                new InitialBackgroundColorIndexMigration(),
                new InitialMenuApplicationPackageIdMigration()
            };
        }

        public static void MigrateDataSourceToLatestVersion(IServerDataSource dataSource, INcLogger ncLogger)
        {
            IReadOnlyCollection<ServerMigration> dbMigrations = dataSource.MigrationSource.GetMigrations();
            // The recorded migrations are read once before the loop and matched by identifier
            // only. Names play no part in deciding what to skip.
            foreach (IMigration codeMigration in CodeMigrations.Where(codeMigration => dbMigrations.All(m => codeMigration.MigrationIdentifier != m.MigrationIdentifier)))
            {
                RunMigration(dataSource, codeMigration, ncLogger);
            }
        }

        private static void RunMigration(IServerDataSource dataSource, IMigration codeMigration, INcLogger ncLogger)
        {
            try
            {
                codeMigration.ExecuteMigration(dataSource);
                var dbMigration = new ServerMigration
                {
                    MigrationIdentifier = codeMigration.MigrationIdentifier,
                    Name = codeMigration.Name
                };
                // The record is saved only after ExecuteMigration returns. A migration that throws
                // partway stays unrecorded and runs again from the start on the next call.
                dataSource.MigrationSource.SaveMigration(dbMigration);
            }
            catch (Exception e)
            {
                string message = "Unable to execute migration '" + codeMigration.Name + "'. Exception: " + e.Message + ". See log for more details";
                ncLogger.LogError(message, e);
                // Wraps the exception with the same message so the caller sees which migration
                // failed. The original exception stays available as the inner exception.
                throw new Exception(message, e);
            }
        }

        private static List<IMigration> CodeMigrations { get; }
    }
}
