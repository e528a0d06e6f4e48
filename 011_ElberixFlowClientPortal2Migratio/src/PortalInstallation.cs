/*
 * Creates the base tables for a new portal: Migration, which holds executed migration timestamps,
 * and Plugin. It then flushes the unit of work. The executor calls it only when no portal exists.
 * Neither CREATE TABLE uses IF NOT EXISTS, so calling it against a database that already has these
 * tables fails.
 */
using System;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine
{
    public class PortalInstallation : IPortalInstallation
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly IExecuteRawSqlService executeRawSqlService;

        public PortalInstallation(IExecuteRawSqlService executeRawSqlService, IPortalUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.executeRawSqlService = executeRawSqlService ?? throw new ArgumentNullException(nameof(executeRawSqlService));
        }

        public void Install()
        {
            // MigrationTimeStamp is not null, which matches the integer timestamps that the
            // migration service adds.
            executeRawSqlService.Execute("CREATE TABLE Migration (Id integer primary key autoincrement unique, " +
                                         "MigrationTimeStamp INT not null);", false);
            executeRawSqlService.Execute("CREATE TABLE Plugin (Id integer primary key autoincrement unique, " +
                                         "Code TEXT not null, Description TEXT not null, Metadata TEXT DEFAULT NULL);", false);
            // Flushes the unit of work before the executor goes on to read migration history.
            portalUnitOfWork.Flush();
        }

    }
}
