/*
 * Holds paging values that match NewsViewerPaginationRequest field for field: start index, page
 * size and an optional StartId.
 */
namespace ElbeRix.Portal.PortletPlugin.NewsViewer.Models
{
    public class NewsViewerPagination
    {

        public int StartIndex { get; set; }

        public int PageSize { get; set; }

        public int? StartId { get; set; }
    }
}
