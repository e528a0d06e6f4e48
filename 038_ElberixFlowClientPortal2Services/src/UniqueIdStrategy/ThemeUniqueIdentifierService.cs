/*
 * Derives a counter for a proposed theme name from the theme repository: zero if no name matches
 * it, else how many names it prefixes.
 */
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using System;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Services.UniqueIdStrategy
{
    public class ThemeUniqueIdentifierService : IUniqueIdentifierService
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;

        public ThemeUniqueIdentifierService(IPortalUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public int GetNextMaxCounter(string uniqueIdentifier)
        {
            if (!portalUnitOfWork.ThemeRepository.Get().Any(x => x.Name.ToLower() == uniqueIdentifier.ToLower()))
            {
                return 0;
            }

            // Case-sensitive, unlike the check above: for "Blue" with themes "Blue", "Blue1",
            // "blue2" this returns 2.
            return portalUnitOfWork.ThemeRepository.Get().Count(x => x.Name.StartsWith(uniqueIdentifier));
        }
    }
}
