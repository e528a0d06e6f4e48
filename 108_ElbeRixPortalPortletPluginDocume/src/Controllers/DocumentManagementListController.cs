/*
 * Serves one page of the document list for the signed-in user. It looks up the user's flow role
 * ids, asks the list service which node ids those roles and the request allow, and then queries
 * that same set of node ids twice: once for the total count and once for the documents on the
 * current page, which are mapped to view models.
 */
using System;
using System.Linq;
using AutoMapper;
using System.Web.Http;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Models;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Services;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Controllers
{
    [PortalSessionActionFilter]
    public class DocumentManagementListController : BaseApiController
    {
        private readonly IDocListService _docListService;
        private readonly IUserService _userService;

        public DocumentManagementListController(IDocListService docListService, IUserService userService)
        {
            if (docListService == null)
            {
                throw new ArgumentNullException("docListService");
            }
            if (userService == null)
            {
                throw new ArgumentNullException("userService");
            }
            _userService = userService;
            _docListService = docListService;
        }

        public DocumentPageModel Post(DocListPagination docListPagination)
        {
            var documentPageModel = new DocumentPageModel();

            // UserName and Environment are not declared here, so they come from BaseApiController
            // and identify the current portal user.
            var roleIds = _userService.GetFlowRoleIds(UserName, Environment).ToList();

            // ToList runs the node lookup once, so GetTotal and GetDocuments both work from the
            // same node ids instead of each running the query again.
            var nodeIds = _docListService.GetNodeIds(roleIds, docListPagination).ToList();
            
            documentPageModel.Total = _docListService.GetTotal(nodeIds, docListPagination);
            // Mapper is AutoMapper's static instance, so PluginMappings.RegistersMappings must
            // have run before this call or the mapping fails.
            documentPageModel.Documents = _docListService.GetDocuments(nodeIds, docListPagination).Select(Mapper.Map<DocumentViewModel>).ToList();

            return documentPageModel;
        }
    }
}
