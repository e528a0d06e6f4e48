/*
 * Health check for the execution queue service; QueueServiceHealthCheckBase receives the injected
 * service and supplies all the checking logic.
 */
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.HealthCheck;

namespace Elberix.Connector.Service.Core.Areas.Execution.HealthCheck;

public class ExecutionQueueServiceHealthCheck : QueueServiceHealthCheckBase<IExecutionQueueService>
{
    /// <inheritdoc />
    public ExecutionQueueServiceHealthCheck(IExecutionQueueService queueService) : base(queueService)
    {
    }
}
