/*
 * Request for /plugins/queryExecution on any verb, reusing PaginableDataSourceExecutionDto's
 * fields.
 */
using ElbeRix.Portal.DTO.DataSource;
using NServiceKit.ServiceHost;

namespace ElbeRix.Portal.Web.Requests
{
    [Route("/plugins/queryExecution")]
    public class QueryExecutionRequest : PaginableDataSourceExecutionDto
    {
    }
}
