/*
 * Returns flow role trees for the current sitting. SittingKey from the base class is parsed as a
 * Guid and passed to IFlowGroupRoleService, either for every flow role or for the roles tied to
 * one tab id.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.Services.Access;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Requests;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Portal.Web.Services.Role
{
    using Flow.Communication.DC.Administration;
    
    [NcAuthorize]
    public class FlowGroupRoleStackService : BaseService
    {
        private readonly IFlowGroupRoleService flowGroupRoleService;

        public FlowGroupRoleStackService(
            IFlowGroupRoleService flowGroupRoleService,
            ICacheDataProvider cacheDataProvider
        ) : base(cacheDataProvider)
        {
            this.flowGroupRoleService = flowGroupRoleService ?? throw new ArgumentNullException(nameof(flowGroupRoleService));
        }

        /// <summary>
        /// Guid.Parse throws FormatException when SittingKey is not in GUID format, and the request
        /// carries nothing that is used.
        /// </summary>
        public IEnumerable<SharedRoleTree> Get(FlowRoleRequest request)
        {
            return flowGroupRoleService.GetFlowRoles(
                Guid.Parse(SittingKey)
            );
        }

        /// <summary>
        /// The tab's roles are looked up by tabFlowRoleRequest.Id and materialized into a List
        /// before returning.
        /// </summary>
        public List<Portal.DTO.Access.PortalSharedRoleTree> Get(TabFlowRoleRequest tabFlowRoleRequest)
        {
            return flowGroupRoleService.GetTabFlowRoles(
                Guid.Parse(SittingKey), 
                tabFlowRoleRequest.Id).ToList();
        }
    }
}
