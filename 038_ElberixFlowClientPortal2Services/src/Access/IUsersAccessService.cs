/*
 * Declares two asynchronous role lookups for a sitting key, one returning a role tree and one a
 * flat string list.
 */
using System.Collections.Generic;
using Elberix.Flow.Client.Portal2.Server.Communication.Administration;

namespace Elberix.Flow.Client.Portal2.Services.Access;

public interface IUsersAccessService
{
    Task<List<SharedRoleTree>> GetRoles(Guid sittingKey);
    Task<List<string>> GetFlatRoles(Guid sittingKey);
}
