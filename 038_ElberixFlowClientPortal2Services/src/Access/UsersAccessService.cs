/*
 * Fetches a sitting's role trees from the flow server and can also flatten them into one list of
 * distinct role paths. Both public methods send the same headers, the sitting key and the shared
 * SSO secret, to the "PortalUsersAccessGetRoles" endpoint with a GET and no parameters. GetRoles
 * returns the trees as they are, while GetFlatRoles hands each tree's Roles to the recursive
 * ExtractFlatRoles.
 */
namespace Elberix.Flow.Client.Portal2.Services.Access;

using Microsoft.AspNetCore.Http;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Models;
using Elberix.Flow.Client.Portal2.Server.Communication.Administration;
using RestSharp;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

public class UsersAccessService : IUsersAccessService
{
  private readonly ISettings settings;
  private readonly IFlowServerRestClient flowServerRestClient;

  public UsersAccessService(ISettings settings, IFlowServerRestClient flowServerRestClient)
  {
    this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
    this.flowServerRestClient = flowServerRestClient ?? throw new ArgumentNullException(nameof(flowServerRestClient));
  }

  public async Task<List<SharedRoleTree>> GetRoles(Guid sittingKey)
  {
    var headerList = NcHeaderList.New()
      .SittingKey(sittingKey.ToString())
      .SecretToken(settings.SsoCommonSecret);

    return await flowServerRestClient.ExecuteAsync<List<SharedRoleTree>>(Method.Get, "PortalUsersAccessGetRoles", default, headerList);
  }

  public async Task<List<string>> GetFlatRoles(Guid sittingKey)
  {
    var headerList = NcHeaderList.New()
      .SittingKey(sittingKey.ToString())
      .SecretToken(settings.SsoCommonSecret);

    var nestedRoles = await flowServerRestClient.ExecuteAsync<List<SharedRoleTree>>(Method.Get, "PortalUsersAccessGetRoles", default, headerList);

    var flatRoles = new List<string>();

    // Every tree appends into the same list, so a path already seen in an earlier tree is not
    // added again.
    foreach (var role in nestedRoles)
    {
      ExtractFlatRoles(role.Roles, flatRoles);
    }

    return flatRoles;
  }

  /// <summary>
  /// Walks depth first and adds a role's Path before visiting its Children. For example, roles P
  /// with children Q and R, followed by P again in a later tree, give [P, Q, R]. Contains scans the
  /// whole list, so each check costs more as the list grows.
  /// </summary>
  private static void ExtractFlatRoles(IReadOnlyCollection<SharedRole> roles, ICollection<string> flatRoles)
  {
    if (!roles.Any())
      return;

    foreach (var role in roles)
    {
      if (!flatRoles.Contains(role.Path))
      {
        flatRoles.Add(role.Path);
      }

      ExtractFlatRoles(role.Children, flatRoles);
    }
  }
}
