/*
 * Base for services whose workers scale with the incoming request queue; it only adds default
 * scaling settings on top of the inherited queue-driven start logic.
 */
using System;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime.Model;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.EventAggregator;
using Microsoft.Extensions.Logging;

namespace Elberix.Connector.Service.Core.Areas.Runtime.Services;

public abstract class ExecutionServiceBase(
    IQueueService executionQueueService,
    ILogger logger,
    IEventAggregator eventAggregator,
    IEnvironmentService environmentService,
    IScalingSettingsRepository scalingSettingsRepository)
    : IncomingQueueBasedWorkerManagerServiceBase(executionQueueService, eventAggregator, scalingSettingsRepository,
        environmentService, logger)
{
    /// <summary>
    /// Defaults: 3 to 10 workers, usage checked every 3 seconds, threshold 0.8, 3 idle intervals
    /// and stopped workers kept 5 minutes. The incoming base ignores the usage threshold when
    /// adding workers and scales on queue length instead.
    /// </summary>
    public override ServiceScalingSettings GetDefaultSettings() => new()
    {
        ServiceName = Name,
        MinWorkers = 3,
        MaxWorkers = 10,
        IntervalToCheckForUsage = TimeSpan.FromSeconds(3),
        ThresholdForTooHighUsage = 0.8f,
        AllowedIdleIntervals = 3,
        MinutesToKeepStoppedWorkers = 5
    };
}
