/*
 * Returns the role tree for a navigation item from the flow role service, scoped by the base
 * controller's SittingKey; the class-level [NcAuthorize] covers the action.
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Dto.Roles;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services;
using Elberix.Flow.Client.Portal2.Web.Api.Filters;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Elberix.Flow.Client.Portal2.Web.Api.Api.Roles
{
    /// <summary>
    /// Controller for reading role trees
    /// </summary>
    [Route("api/roles")]
    [NcAuthorize]
    public class RolesController : BaseController
    {
        private readonly IFlowRoleService flowRoleService;

        /// <summary>
        /// constructor
        /// </summary>
        public RolesController(IHeaders headers, IFlowRoleService flowRoleService, IHeadersReader headersReader) : base(headers,
            headersReader)
        {
            // The service is checked at construction, so a missing registration fails early.
            this.flowRoleService = flowRoleService ?? throw new ArgumentNullException(nameof(flowRoleService));
        }

        [HttpGet]
        [Route("{navigationId}")]
        public Task<IList<RoleTreeDto>> Get(int navigationId)
        {
            // The service task is returned directly, so ASP.NET Core awaits it and serializes the
            // list.
            return flowRoleService.GetFlowRoles(SittingKey, navigationId);
        }
    }
}
