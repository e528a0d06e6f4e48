/*
 * Scales a generic worker pool by the length of the incoming request queue instead of by measured
 * job time; the usage arguments are not used.
 */
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime.Model;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.EventAggregator;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;

namespace Elberix.Connector.Service.Core.Areas.Runtime.Services;

public abstract class IncomingQueueBasedWorkerManagerServiceBase(
    IQueueService queueService,
    IEventAggregator eventAggregator,
    IScalingSettingsRepository scalingSettingsRepository,
    IEnvironmentService environmentService,
    ILogger logger) : GenericWorkerManagerServiceBase(eventAggregator,
    scalingSettingsRepository, environmentService, logger)
{
    public string QueueServiceName { get; } = queueService.Name;

    protected IQueueService QueueService { get; } = queueService;

    protected override void
        StartAnotherWorkerIfTooHighUsage(DateTime timeBeforeDelay, double tooHighUsage)
    {
        // When the queue holds no more requests than there are workers, nothing starts.
        var problemRequests = QueueService.GetRequestQueueLength();

        if (problemRequests <= Workers.Count)
        {
            return;
        }

        // Aims for about 10% headroom, capped at MaxWorkers. With 7 queued requests, 2 workers and
        // MaxWorkers 10, max is (int)7.7 = 7, so 7 start and the pool reaches 9. With 20 queued,
        // max is 10, and the loop stops once the pool reaches 10.
        var max = Math.Min((int)(problemRequests * 1.1), ScalingSettings.MaxWorkers);

        for (var i = 0; i < max && Workers.Count < ScalingSettings.MaxWorkers; i++)
        {
            StartWorker();
        }
    }
}
