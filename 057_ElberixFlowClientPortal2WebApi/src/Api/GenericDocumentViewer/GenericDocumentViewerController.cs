using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Elberix.Flow.Client.Portal2.Dto.Datasources;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;
using Newtonsoft.Json;
namespace Elberix.Flow.Client.Portal2.Web.Api.Api.GenericDocumentViewer
{
    /// <summary>
    /// Forwards document viewer requests to the PDF renderer service. Every action turns the JSON
    /// body into a string dictionary first.
    /// </summary>
    [Route("api/documentViewer/")]
    public class GenericDocumentViewerController : BaseController
    {
        /// <summary>
        /// Action service implementation.
        /// </summary>
        private readonly IPdfRendererActionService _pdfRendererActionService;
       
        /// <summary>
        /// Intializes the controller.
        /// </summary>
        public GenericDocumentViewerController(IHeaders headers, IHeadersReader headersReader, IPdfRendererActionService pdfRendererActionService) : base(headers, headersReader)  
        {
            _pdfRendererActionService = pdfRendererActionService;
           
        }

        /// <summary>
        /// API call to handle client load document.
        /// </summary>
        [HttpPost("Load")]
        public object Load([FromBody]Dictionary<string, object> request)
        {
            // A null body returns null before any conversion.
            if (request == null)
                return null;

            var dict = GetStringDictionaryFromRequest(request);

            // Only a "document" value ending in ".pdf", in any case, takes the data-source path. A
            // missing key or any other extension goes to the plain Load.
            if (dict.TryGetValue("document", out var value) && value.EndsWith(".pdf", StringComparison.InvariantCultureIgnoreCase))
            {
                // The data source description arrives as JSON in the DATASOURCE header, not in the
                // body. A missing or empty header returns null.
                Request.Headers.TryGetValue("DATASOURCE", out var dataSources);

                if (string.IsNullOrEmpty(dataSources))
                    return null;

                var datasource = JsonConvert.DeserializeObject<BinaryDataSourceExecutionDto>(dataSources);   
                

                // A fresh session context is built from the values read from the request headers.
                return _pdfRendererActionService.GetThanLoad(dict, new SessionContext(SittingKey, SessionKey, UserName, Language, DeviceId), datasource);
            }
            else
            {
                return _pdfRendererActionService.Load(dict);

            }


           
        }

        /// <summary>
        /// API call to handle client request render pdf page and send result to client.
        /// </summary>
        [HttpPost("RenderPdfPages")]
        public object Render([FromBody]Dictionary<string, object> request)
        {
            return _pdfRendererActionService.RenderPdfPages(GetStringDictionaryFromRequest(request));
        }

        /// <summary>
        /// API call to handle client request about print page and send result(page number) to client.
        /// </summary>
        [HttpPost("PrintImages")]
        public object Print([FromBody]Dictionary<string, object> request)
        {
            return _pdfRendererActionService.PrintImage(GetStringDictionaryFromRequest(request));
        }


        /// <summary>
        /// API call to handle client request render thumbnail pdf page and send result to client.
        /// </summary>
        [HttpPost("RenderThumbnailImages")]
        public object ThumbnailImages([FromBody]Dictionary<string, object> request)
        {
            return _pdfRendererActionService.RenderThumbnailImages(GetStringDictionaryFromRequest(request));
        }

        /// <summary>
        /// API call to handle client request for document bookmarks.
        /// </summary>
        [HttpPost("Bookmarks")]
        public object Bookmarks([FromBody]Dictionary<string, object> request)
        {
            return _pdfRendererActionService.GetBookmarks(GetStringDictionaryFromRequest(request));
        }

        /// <summary>
        /// API call to handle client request to unload document.
        /// </summary>
        [HttpPost("Unload")]
        public object Unload([FromBody]Dictionary<string, object> request)
        {
            return _pdfRendererActionService.Unload(GetStringDictionaryFromRequest(request));
        }

        /// <summary>
        /// API call to handle client request to download document.
        /// </summary>
        [HttpPost("Download")]
        public IActionResult Download([FromBody]Dictionary<string, object> request)
        {
            // The service returns a path, which is sent back as plain text content.
            var path = _pdfRendererActionService.Download(GetStringDictionaryFromRequest(request));

            return Content(path);
        }

        /// <summary>
        /// API call to handle client request render comments for annotations and send result to client.
        /// </summary>
        [HttpPost("RenderAnnotationComments")]
        public object RenderAnnotationComments([FromBody] Dictionary<string, object> request)
        {
            return _pdfRendererActionService.RenderAnnotationComments(GetStringDictionaryFromRequest(request));
        }

        /// <summary>
        /// Get converted string dictionary from object dictionary
        /// </summary>
        /// <param name="request">Request</param>
        /// <returns>Converted string dictionary</returns>
        private Dictionary<string, string> GetStringDictionaryFromRequest(Dictionary<string, object> request)
        {
            // Values are flattened with ToString, and null values stay null. The request must not
            // be null, because ToDictionary throws on a null source; only Load checks for this.
            return request.ToDictionary(o => o.Key, o => o.Value?.ToString());
        }
    }
}
