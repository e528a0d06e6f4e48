/*
 * Declares role lookups keyed by user name and environment; PortalSessionService uses three of
 * them to fill a session's portal role ids, flow role names and flow role ids.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.Services.Roles;

namespace ElbeRix.Portal.Services
{
    public interface IUserService
    {
        IEnumerable<int> GetPortalUserRoles(string user, string environment);

        IEnumerable<Guid> GetFlowRoleIds(string user, string environment);

        IEnumerable<RoleViewModel> GetFlowRoles(string user, string environment);

        IEnumerable<Guid> GetUsersFlowRolesIds(string user, string environment);
    }
}
