using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Misc;
using ElbeRix.Portal.PortletPlugin.DocumentManagement.Services;
using ElbeRix.Portal.PortletPlugin.Filters;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.Controllers
{
    [PortalSessionActionFilter]
    public class DocumentManagementController : ApiController
    {
        private readonly IDocumentService _documentService;

        public DocumentManagementController(IDocumentService documentService)
        {
            if (documentService == null)
            {
                throw new ArgumentNullException("documentService");
            }
            _documentService = documentService;
        }

        public HttpResponseMessage Get(int id)
        {
            // The placeholder body is replaced only when a document with content is found.
            // Otherwise only the status changes.
            var result = Request.CreateResponse(HttpStatusCode.OK, "value");

            var document = _documentService.GetDocument(id);
            // A missing document and a document without content both answer 204 No Content, not
            // 404.
            if (document != null && document.Content != null)
            {
                result.Content = new ByteArrayContent(document.Content);
                // MediaTypeHeaderValue throws on a null, empty or malformed MimeType, so stored
                // documents need a valid media type.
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
