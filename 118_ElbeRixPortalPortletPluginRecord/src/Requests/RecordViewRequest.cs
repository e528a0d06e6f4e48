/*
 * POST body for /plugins/recordView. It carries the inherited paging and data-source fields plus
 * the caller's Groups, which the service fills and sends back.
 */
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.PortletPlugin.RecordView.Models;
using System.Collections.Generic;
using System.Web;

namespace ElbeRix.Portal.PortletPlugin.RecordView.Requests
{
    [Route("/plugins/recordView", "POST")]
    public class RecordViewRequest : PaginableDataSourceExecutionDto
    {
        public List<Group> Groups { get; set; }
    }
}
