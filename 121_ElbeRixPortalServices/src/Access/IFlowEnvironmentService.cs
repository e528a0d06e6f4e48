/*
 * Contract for fetching the portal menus available to a session key in a given language.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Portal.Flow;

namespace ElbeRix.Portal.Services.Access
{
    public interface IFlowEnvironmentService
    {
        IEnumerable<PortalMenu> GetPortalMenus(Guid sittingKey, string languageCode);
    }
}
