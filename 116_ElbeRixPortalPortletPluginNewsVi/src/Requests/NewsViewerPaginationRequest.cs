/*
 * Carries a paging request. NewsViewerStackService.Post sends it unchanged as the JSON body to the
 * storage service's posts endpoint.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.Requests
{
    [Route("/plugins/newsViewer", "POST")]
    public class NewsViewerPaginationRequest
    {
        public int StartIndex { get; set; }

        public int PageSize { get; set; }

        public int? StartId { get; set; }
    }
}
