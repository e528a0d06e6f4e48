/*
 * Exposes the execution service's worker state as a health check, handing the service to the
 * shared base check.
 */
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.HealthCheck;

namespace Elberix.Connector.Database.Db2.Areas.Execution;
public class ExecutionServiceCheck : WorkerManagerHealthCheckBase<IExecutionService>
{
    public ExecutionServiceCheck(IExecutionService service) : base(service)
    {
    }
}
