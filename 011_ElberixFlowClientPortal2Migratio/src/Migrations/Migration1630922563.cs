/*
 * Adds a UniqueIdentifier text column to NavigationItem, then gives every existing navigation item
 * a generated eight-character short id. Each item is updated through the unit of work, and a
 * single Flush at the end writes the changes. The column has to exist before the entities write to
 * it, so the ALTER runs first.
 */
using System;
using System.Linq;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;
using shortid;
using shortid.Configuration;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1630922563 : IMigration
    {
        private readonly IExecuteRawSqlService executeRawSqlService;
        private readonly IPortalUnitOfWork portalUnitOfWork;

        public int MigrationTimeStamp => 1630922563;

        public Migration1630922563(IExecuteRawSqlService executeRawSqlService, IPortalUnitOfWork portalUnitOfWork)
        {
            this.executeRawSqlService = executeRawSqlService;
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public void Execute()
        {
            this.executeRawSqlService.Execute("ALTER TABLE NavigationItem ADD UniqueIdentifier TEXT");
            
            // ToList loads every item before any Update call, so the loop does not change data
            // while a query is still being read.
            foreach (DAL.Entities.NavigationItem item in this.portalUnitOfWork.NavigationItemRepository.Get().ToList())
            {
                // The options ask shortid for length 8, with numbers and special characters turned
                // off. The ids are random, and this loop does not check them for duplicates.
                item.UniqueIdentifier = ShortId.Generate(new GenerationOptions(false, false, 8));
                this.portalUnitOfWork.NavigationItemRepository.Update(item);
            }

            // Writes the queued Update calls to the database.
            this.portalUnitOfWork.Flush();
        }
    }
}
