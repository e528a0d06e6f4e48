/*
 * POST body for /plugins/genericDocumentViewerUrl, carrying the address that is fetched with an
 * HTTP GET and returned as raw bytes.
 */
using NServiceKit.Common.Web;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface.ServiceModel;

namespace ElbeRix.Portal.PortletPlugin.GenericDocumentViewer.Requests
{
    /// <summary>
    ///     The URL document request DTO.
    /// </summary>
    [Route("/plugins/genericDocumentViewerUrl", "POST")]
    public class UrlDataViewRequest
    {
        public string Url { get; set; }

    }
}
