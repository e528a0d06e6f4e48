/*
 * Health check for the execution response service; WorkerManagerHealthCheckBase, given the
 * injected service, supplies all the checking logic.
 */
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.HealthCheck;

namespace Elberix.Connector.Service.Core.Areas.Execution.HealthCheck;

public class ExecutionResponseServiceCheck : WorkerManagerHealthCheckBase<IExecutionResponseService>
{
    public ExecutionResponseServiceCheck(IExecutionResponseService service) : base(service)
    {
    }
}
