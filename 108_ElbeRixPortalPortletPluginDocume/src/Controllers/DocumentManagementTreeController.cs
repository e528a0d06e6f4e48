/*
 * Web API actions that return the document folder tree for the current portal user. Each action
 * looks up the user's flow role ids from UserName and Environment and passes them to the node
 * service, which shows only folders linked to those ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Models;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Services;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Controllers
{
    [PortalSessionActionFilter]
    public class DocumentManagementTreeController : BaseApiController
    {
        private readonly INodeService _nodeService;
        private readonly IUserService _userService;

        /// <summary>
        /// Both services are required, and a null one throws at construction.
        /// </summary>
        public DocumentManagementTreeController(INodeService nodeService, IUserService userService)
        {
            if (nodeService == null) throw new ArgumentNullException("nodeService");
            if (userService == null) throw new ArgumentNullException("userService");
            _nodeService = nodeService;
            _userService = userService;
        }

        /// <summary>
        /// Returns the visible top-level folders.
        /// </summary>
        public IEnumerable<NodeViewModel> Get()
        {
            var list = _userService.GetFlowRoleIds(UserName, Environment).ToList();
            return _nodeService.GetNodes(list.ToList());
        }

        public IEnumerable<NodeViewModel> GetAll()
        {
            var list = _userService.GetFlowRoleIds(UserName, Environment).ToList();
            return _nodeService.GetNodes(list.ToList());
        }

        /// <summary>
        /// Returns the visible direct subfolders of folder id rather than the roots.
        /// </summary>
        public IEnumerable<NodeViewModel> Get(int id)
        {
            var list = _userService.GetFlowRoleIds(UserName, Environment).ToList();
            return _nodeService.GetNodes(list.ToList(), id);
        }
    }
}
