/*
 * Base for services that send responses from the outgoing queue. It supplies default scaling
 * settings and replaces worker start-up with a crash guard that can stop the whole manager.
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

public abstract class HttpResponseServiceBase(
    IQueueService queueService,
    IEventAggregator eventAggregator,
    IScalingSettingsRepository scalingSettingsRepository,
    IKnownTypeRepository knownTypeRepository,
    IEnvironmentService environmentService,
    ILogger logger) : OutgoingQueueBasedWorkerManagerServiceBase(queueService, eventAggregator,
    scalingSettingsRepository, environmentService, logger)
{
    protected readonly IKnownTypeRepository KnownTypeRepository = knownTypeRepository;


    public override ServiceScalingSettings GetDefaultSettings() =>
        new()
        {
            ServiceName = Name,
            MinWorkers = 1,
            MaxWorkers = 3,
            IntervalToCheckForUsage = TimeSpan.FromMinutes(1),
            ThresholdForTooHighUsage = 0.4f,
            AllowedIdleIntervals = 2,
            MinutesToKeepStoppedWorkers = 5
        };

    /// <summary>
    /// GetWorker has already taken any reusable worker off the stopped list before the check. More
    /// than 500 stopped workers that crashed within the past hour stop the manager as Crashed, and
    /// that worker is then neither added nor started.
    /// </summary>
    protected override void StartWorker()
    {
        var worker = GetWorker();
        if (StoppedWorkers.Count(w =>
                w.Crashed != null && (EnvironmentService.DateTimeService.UtcNow - w.Crashed.Value).TotalHours < 1) > 500
           )
        {
            Stop(WorkerManagerStatus.Crashed);
        }
        else
        {
            Workers.Add(worker);
            worker.Start();
        }

        // Raised on both branches, so listeners hear about the change whether a worker started or
        // the manager stopped.
        OnRunningWorkersChanged();
    }
}
