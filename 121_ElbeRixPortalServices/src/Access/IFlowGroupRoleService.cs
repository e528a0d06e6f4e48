/*
 * Contract for reading role trees for a session key, either plain or with selection flags taken
 * from one tab's stored role paths.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Portal.DTO.Access;

namespace ElbeRix.Portal.Services.Access
{
    public interface IFlowGroupRoleService
    {
        IEnumerable<SharedRoleTree> GetFlowRoles(Guid sittingKey);

        IEnumerable<PortalSharedRoleTree> GetTabFlowRoles(Guid sittingKey, int tabId);
    }
}
