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
    /// RoleStackService holds the Display Documents Service API's
    /// </summary>

    public class RoleStackService : BaseService
    {
        
        /// <summary>
        /// Only Post uses this. Get posts to "/api/roles" instead.
        /// </summary>
        private const string ApiPath = "/api/role";

        /// <summary>
        /// Initialise the Cache Data Provider
        /// </summary>
        /// <param name="cacheDataProvider"></param>
        public RoleStackService(ICacheDataProvider cacheDataProvider)
            : base(cacheDataProvider)
        {
        }

        /// <summary>
        /// Load Role Pickerr of selected 
        /// </summary>
        /// <param name="request">Post role object request.</param>
        /// <returns>all roles based on the user roles</returns>
        public List<RoleViewModel> Get(RoleRequest request)
        {
            // RolePath from the route is sent as is. Unlike the document services, no roles are
            // taken from the session here.
            var responseModels =
                (ConfigurationManager.AppSettings["Elberix.Flow.Storage.Services"] + "/api/roles").
                    PostJsonToUrl(
                        request,
                        webReq => webReq.Headers.Add("SITTING_KEY", SittingKey)).
                    FromJson<List<RoleViewModel>>();

            foreach (var responseModel in responseModels)
            {
                // Only the top-level roles are changed. Nested Nodes keep "folder" unless the
                // response set a value.
                responseModel.SpriteCssClass = "rootFolder";
            }

            return responseModels;
        }

        /// <summary>
        /// Save Document Management.
        /// </summary>
        /// <param name="groupDocManRequest">document pairs</param>
        public void Post(RoleUpdateRequest groupDocManRequest)
        {
            (ConfigurationManager.AppSettings["Elberix.Flow.Storage.Services"] + ApiPath).
                          PostJsonToUrl(
                              groupDocManRequest,
                              webReq => webReq.Headers.Add("SITTING_KEY", SittingKey));            
        }
    }
}
