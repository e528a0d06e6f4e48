/*
 * Contract for session-keyed reads of role trees, portal user logins, and all role trees split
 * into sections.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Portal;

namespace ElbeRix.Portal.Services.Access
{
    public interface IUsersAccessService
    {
        IEnumerable<SharedRoleTree> GetRoles(Guid sittingKey);

        IEnumerable<SharedPortalUserLogin> GetUserLogins(Guid sittingKey);

        IEnumerable<SharedRoleTree> GetAllRolesTreesDividedIntoSections(Guid sittingKey);
    }
}
