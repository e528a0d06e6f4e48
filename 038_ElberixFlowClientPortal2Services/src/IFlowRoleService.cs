/*
 * Declares a lookup of flow role trees for a sitting, scoped to a navigation item id and returned
 * as RoleTreeDto lists.
 */
namespace Elberix.Flow.Client.Portal2.Services
{
  using AutoMapper;
  using Elberix.Flow.Client.Portal2.Dto.Roles;
  using Elberix.Flow.Client.Portal2.Misc;
  using Elberix.Flow.Client.Portal2.Server.Communication.Administration;
  using System;
  using System.Collections.Generic;
  using System.Threading.Tasks;

  public interface IFlowRoleService
  {
    Task<IList<RoleTreeDto>> GetFlowRoles(Guid sittingKey, int navigationItemId);
  }
}
