/*
 * Gives the numeric suffix to append to a portlet title so that its unique identifier does not
 * clash. The result is 0 when no identifier equals the lowered title; otherwise it is one more
 * than the highest numeric suffix found, or 1 when there is none. The shared counter is reset on
 * each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal2.DAL.Repositories;

namespace Elberix.Flow.Client.Portal2.Services;

public class PortletUniqueIdentifierService : BaseUniqueIdentifierService, IUniqueIdentifierService
{
    private readonly IPortalUnitOfWork portalUnitOfWork;

    public PortletUniqueIdentifierService(IPortalUnitOfWork portalUnitOfWork)
    {
        this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));

    }

    public int GetNextMaxCounter(string baseTitle)
    {
        nextCounterForBase = 0;
        baseTitle = baseTitle.ToLower();

        if (portalUnitOfWork.PortletRepository.Get().Any(x => x.UniqueIdentifier.ToLower() == baseTitle))
        {
            nextCounterForBase += 1;
            // The prefix test compares the lowered title against stored identifiers as they are.
            // Example: with news, news2 and news7 stored and the title "News", the suffixes 2 and
            // 7 give 8.
            List<string> similiarBase = portalUnitOfWork.PortletRepository.Get().Where(x => x.UniqueIdentifier.StartsWith(baseTitle)).Select(x => x.UniqueIdentifier.ToLower()).ToList();
            CalculateNextMaxCounter(similiarBase, baseTitle);

        }

        return nextCounterForBase;
    }
}
