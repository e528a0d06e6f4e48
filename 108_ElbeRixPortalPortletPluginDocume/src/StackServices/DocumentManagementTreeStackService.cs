using System.Collections.Generic;
using System.Configuration;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Models;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Requests;
using NServiceKit.Text;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.StackServices
{
    /// <summary>
    /// Document Management Tree Service
    /// </summary>
    public class DocumentManagementTreeStackService : BaseService
    {
        private const string ApiPath = "/api/tree";

        /// <summary>
        /// Initialise the cache Data provider object.
        /// </summary>
        /// <param name="cacheDataProvider"></param>
        public DocumentManagementTreeStackService(ICacheDataProvider cacheDataProvider)
            : base(cacheDataProvider)
        {
        }

        /// <summary>
        /// This mehod post node and role path and do post releative request to path.
        /// </summary>
        /// <param name="nodeRequest">Node object</param>
        /// <returns>returns all node and in when id null return with root</returns>
        public IEnumerable<NodeViewModel> Get(
            NodeRequest nodeRequest)
        {
            // Client-supplied roles are replaced with the session's roles, so the tree is filtered
            // by the signed-in user.
            nodeRequest.RolePaths = WebSession.CurrentSharedSession.AllUserRoles;

            var nodes = (ConfigurationManager.AppSettings["Elberix.Flow.Storage.Services"] + ApiPath)
                .PostJsonToUrl(
                    nodeRequest,
                    webReq => webReq.Headers.Add("SITTING_KEY", SittingKey))
                .FromJson<List<NodeViewModel>>();

            // With an Id, the nodes are returned as they come, keeping the default "folder" class
            // or whatever the response set. Without an Id, every returned node is marked
            // "rootFolder".
            if (nodeRequest.Id != null)
            {
                return nodes;
            }
            foreach (var node in nodes)
            {
                node.spriteCssClass = "rootFolder";
            }
            return nodes;
        }

    }
}
