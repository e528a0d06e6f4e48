/*
 * Binds POST requests on /plugins/htmlData, carrying the paginable data-source execution fields
 * unchanged.
 */
using ElbeRix.Portal.DTO.DataSource;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.PortletPlugin.Html.Request
{
    [Route("/plugins/htmlData", "POST")]
    public class HtmlRequest : PaginableDataSourceExecutionDto
    {
    }
}
