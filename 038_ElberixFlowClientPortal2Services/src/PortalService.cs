/*
 * Reports whether the portal database has been set up, by checking SQLite's schema catalog for a
 * table named Migration.
 */
using System;
using System.Linq;
using Elberix.Flow.Client.Portal2.DAL.Repositories;

namespace Elberix.Flow.Client.Portal2.Services
{
    public class PortalService : IPortalService
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;

        public PortalService(IPortalUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public bool Exists()
        {
            // The query returns one name per matching table, so Any is true when the Migration
            // table exists.
            return portalUnitOfWork.GetSession()
                                   .CreateSQLQuery("SELECT name FROM sqlite_master WHERE name ='Migration' and type='table';")
                                   .List<string>()
                                   .Any();
        }
    }
}
