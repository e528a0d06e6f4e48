/*
 * Request for /plugins/queryExecutionHeader on any verb, reusing PaginableDataSourceExecutionDto's
 * fields.
 */
using ElbeRix.Portal.DTO.DataSource;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/plugins/queryExecutionHeader")]
    public class QueryExecutionHeaderRequest : PaginableDataSourceExecutionDto
    {
    }
}
