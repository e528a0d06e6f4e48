/*
 * Works out which migrations still need to run. It compares the timestamps of the injected
 * IMigration instances with the timestamps stored in the migration repository. After a migration
 * runs, it adds that migration's timestamp to the repository. The timestamp is the only thing used
 * to identify a migration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;

namespace Elberix.Flow.Client.Portal2.MigrationEngine
{
    public class MigrationService : IMigrationService
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;
        /// <summary>
        /// These are all the known migrations. Two instances with the same timestamp would both
        /// pass the filter and both run.
        /// </summary>
        private readonly IEnumerable<IMigration> migrations;

        public MigrationService(IPortalUnitOfWork portalUnitOfWork, IEnumerable<IMigration> migrations)
        {
            this.migrations = migrations ?? throw new ArgumentNullException(nameof(migrations));
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public IList<int> GetFromDatabase()
        {
            // Sorting here does not change how the result is used, because the caller only checks
            // whether a timestamp is in the list.
            return portalUnitOfWork.MigrationRepository.Get().OrderBy(x => x.MigrationTimeStamp).Select(x => x.MigrationTimeStamp).ToList();
        }

        /// <summary>
        /// Example: with 1547037701, 1549455484 and 1549973120 registered and executed =
        /// [1547037701], the result is [1549455484, 1549973120]. An empty executed list returns
        /// every registered migration in ascending order.
        /// </summary>
        public IList<IMigration> GetOrderedMigrationToExecute(IList<int> executedMigrations)
        {
            return migrations
                .Where(x => !executedMigrations.Contains(x.MigrationTimeStamp))
                .OrderBy(x => x.MigrationTimeStamp)
                .ToList();
        }

        public void AddToDatabase(int migrationTimeStamp)
        {
            // Only hands a new row to the repository. When the row is written to the database is
            // up to the unit of work.
            portalUnitOfWork.MigrationRepository.Add(new Migration { MigrationTimeStamp = migrationTimeStamp });
        }

    }
}
