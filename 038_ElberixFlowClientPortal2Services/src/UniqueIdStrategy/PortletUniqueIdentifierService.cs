/*
 * Finds the counter suffix for a portlet base title. It is 0 when no portlet identifier equals the
 * title ignoring case; otherwise it starts at 1 and is passed to the inherited
 * CalculateNextMaxCounter.
 */
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using System;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.UniqueIdStrategy
{
    public class PortletUniqueIdentifierService : BaseUniqueIdentifierService, IUniqueIdentifierService
    {
        private readonly IPortalUnitOfWork _portalUnitOfWork;

        public PortletUniqueIdentifierService(IPortalUnitOfWork portalUnitOfWork)
        {
            _portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }
        public int GetNextMaxCounter(string baseTitle)
        {
            // The inherited counter is reset on every call so a previous title's result does not
            // carry over.
            nextCounterForBase = 0;
            baseTitle = baseTitle.ToLower();
            if (_portalUnitOfWork.PortletRepository.Get().Any(x => x.UniqueIdentifier.ToLower() == baseTitle))
            {
                nextCounterForBase += 1;
                var allNames = _portalUnitOfWork.PortletRepository.Get().Where(x => x.UniqueIdentifier.StartsWith(baseTitle)).Select(x => x.UniqueIdentifier.ToLower()).ToList();
                CalculateNextMaxCounter(allNames, baseTitle);
            }
            return nextCounterForBase;
        }
    }
}
