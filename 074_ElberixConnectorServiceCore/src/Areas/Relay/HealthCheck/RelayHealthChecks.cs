/*
 * Health checks for the relay area, one per service, each binding a shared base check to the relay
 * interface it watches.
 */
using Elberix.Connector.Service.Core.Areas.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Relay.Services;

namespace Elberix.Connector.Service.Core.Areas.Relay.HealthCheck
{
    public class RelayQueueServiceHealthCheck(IRelayQueueService queueService) : QueueServiceHealthCheckBase<IRelayQueueService>(queueService);

    public class RelayExecutionServiceCheck(IRelayExecutionService service) : WorkerManagerHealthCheckBase<IRelayExecutionService>(service);

    /// <summary>
    /// The request service gets the base made for request consumers, unlike the execution and
    /// response services.
    /// </summary>
    public class RelayRequestServiceCheck(IRelayRequestService service) : RequestConsumerWorkerManagerHealthCheckBase<IRelayRequestService>(service);

    public class RelayResponseServiceCheck(IRelayResponseService service) : WorkerManagerHealthCheckBase<IRelayResponseService>(service);
}
