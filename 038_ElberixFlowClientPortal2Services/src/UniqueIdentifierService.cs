/*
 * Computes a counter for a portlet unique identifier. It returns 0 when no portlet has that
 * identifier, compared case-insensitively. Otherwise it returns how many portlets have an
 * identifier starting with it.
 */
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using System;
using System.Linq;
using Elberix.Flow.Client.Portal2.DAL.Entities;

namespace Elberix.Flow.Client.Portal2.Services
{
    public class UniqueIdentifierService : IUniqueIdentifierService
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;

        public UniqueIdentifierService(IPortalUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public int GetNextMaxCounter(string uniqueIdentifier)
        {
            portalUnitOfWork.PortletRepository.Get().ToList();

            if ((portalUnitOfWork.PortletRepository.Get().Where(x => x.UniqueIdentifier.ToLower() == uniqueIdentifier.ToLower()).Count()) > 0)
            {
                // Example: with identifiers "grid", "grid1" and "grid2", input "grid" gives 3,
                // because the exact match is counted too.
                return portalUnitOfWork.PortletRepository.Get().Where(x => x.UniqueIdentifier.StartsWith(uniqueIdentifier)).Count();
            }

            return 0;

        }
    }
}
