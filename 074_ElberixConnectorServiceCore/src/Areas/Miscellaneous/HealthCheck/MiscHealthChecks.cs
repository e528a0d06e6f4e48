/*
 * Health checks for the misc area, one per service, each binding a shared base check to the misc
 * interface it watches.
 */
using Elberix.Connector.Service.Core.Areas.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Miscellaneous.Services;

namespace Elberix.Connector.Service.Core.Areas.Miscellaneous.HealthCheck
{
    public class MiscQueueServiceHealthCheck(IMiscQueueService queueService) : QueueServiceHealthCheckBase<IMiscQueueService>(queueService);

    public class MiscExecutionServiceCheck(IMiscExecutionService service) : WorkerManagerHealthCheckBase<IMiscExecutionService>(service);

    /// <summary>
    /// The request service gets the base made for request consumers, unlike the execution and
    /// response services.
    /// </summary>
    public class MiscRequestServiceCheck(IMiscRequestService service) : RequestConsumerWorkerManagerHealthCheckBase<IMiscRequestService>(service);

    public class MiscResponseServiceCheck(IMiscResponseService service) : WorkerManagerHealthCheckBase<IMiscResponseService>(service);
}
