/*
 * Gives the numeric suffix to append to a theme name so that it does not clash. The result is 0
 * when no stored name equals the lowered name; otherwise it is one more than the highest numeric
 * suffix found, or 1 when there is none. The shared counter is reset on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Flow.Client.Portal2.DAL.Repositories;

namespace Elberix.Flow.Client.Portal2.Services;

public class ThemeUniqueIdentifierService : BaseUniqueIdentifierService, IUniqueIdentifierService
{
    private readonly IPortalUnitOfWork portalUnitOfWork;

    public ThemeUniqueIdentifierService(IPortalUnitOfWork portalUnitOfWork)
    {
        this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));

    }
    public int GetNextMaxCounter(string baseThemeName)
    {
        nextCounterForBase = 0;
        baseThemeName = baseThemeName.ToLower();
        if (portalUnitOfWork.ThemeRepository.Get().Any(x => x.Name.ToLower() == baseThemeName))
        {
            nextCounterForBase += 1;
            // Only names starting with the lowered base are gathered. Example: with dark, dark1
            // and dark-blue stored, the remainders are empty, 1 and -blue; only 1 counts, so the
            // result is 2.
            List<string> similiarThemeNames = portalUnitOfWork.ThemeRepository.Get().Where(x => x.Name.StartsWith(baseThemeName)).Select(x => x.Name.ToLower()).ToList();
            CalculateNextMaxCounter(similiarThemeNames, baseThemeName);
        }
        return nextCounterForBase;
    }
}
