/*
 * Data source execution result extended with a validity flag and a failure message.
 */
using Elberix.Flow.Client.Portal2.Dto.Datasources;

namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Execution
{
    public class DataSourceExecutionHeaderResult : DataSourceExecutionResultDto
    {
        public bool IsValid { get; set; }

        public string FailureMessage { get; set; }
    }
}
