/*
 * Health check for the execution request service, built on
 * RequestConsumerWorkerManagerHealthCheckBase; that base gets the injected service and does all
 * the checking, and this class adds no logic.
 */
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;

namespace Elberix.Connector.Service.Core.Areas.Execution.HealthCheck;

public class ExecutionRequestServiceCheck : RequestConsumerWorkerManagerHealthCheckBase<IExecutionRequestService>
{
    public ExecutionRequestServiceCheck(IExecutionRequestService service) : base(service)
    {
    }
}
