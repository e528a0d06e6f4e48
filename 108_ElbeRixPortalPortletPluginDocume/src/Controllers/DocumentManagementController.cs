/*
 * Serves a stored document's bytes over Web API. Get fetches the caller's flow role ids by user
 * name and environment, passes them with the document id to the document service, and returns the
 * content under the document's MIME type. A null document or null content produces status 204
 * instead.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Misc;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Services;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.Services;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Controllers
{
    [PortalSessionActionFilter]
    public class DocumentManagementController : BaseApiController
    {
        private readonly IDocumentService _documentService;
        private readonly IUserService _userService;

        /// <summary>
        /// Both services are required: a null for either throws ArgumentNullException naming that
        /// parameter, so Get uses them without checks.
        /// </summary>
        public DocumentManagementController(IDocumentService documentService, IUserService userService)
        {
            if (documentService == null)
            {
                throw new ArgumentNullException("documentService");
            }
            if (userService == null)
            {
                throw new ArgumentNullException("userService");
            }
            _documentService = documentService;
            _userService = userService;
        }

        public HttpResponseMessage Get(int id)
        {
            var result = Request.CreateResponse(HttpStatusCode.OK, "value");

            // ToList materializes the role ids before they are handed to the document lookup.
            var roleIds = _userService.GetFlowRoleIds(UserName, Environment).ToList();
            var document = _documentService.GetDocument(id, roleIds);
            if (document != null && document.Content != null)
            {
                result.Content = new ByteArrayContent(document.Content);
                result.Content.Headers.ContentType = new MediaTypeHeaderValue(document.MimeType);
            }
            else
            {
                result.StatusCode = HttpStatusCode.NoContent;
            }

            return result;
        }
    }
}
