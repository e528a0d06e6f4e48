/*
 * Manages a single pool of interchangeable workers. New workers are reused from the stopped list
 * where possible, created by the subclass otherwise, then added to Workers and started. Minimum,
 * single and load-driven starts all go through StartWorker, so any subclass override of it applies
 * to every path.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Runtime.Model;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.EventAggregator;
using Microsoft.Extensions.Logging;

namespace Elberix.Connector.Service.Core.Areas.Runtime.Services;

public abstract class GenericWorkerManagerServiceBase : WorkerManagerServiceBase
{
    protected GenericWorkerManagerServiceBase(
        IEventAggregator eventAggregator,
        IScalingSettingsRepository scalingSettingsRepository,
        IEnvironmentService environmentService,
        ILogger logger) : base(logger, eventAggregator, scalingSettingsRepository, environmentService)
    {
    }

    protected override void StartMinimumWorkers()
    {
        // Starts only the shortfall: with 1 running worker and MinWorkers 3, the loop runs for i =
        // 1 and 2, so two workers start.
        for (var i = Workers.Count; i < ScalingSettings.MinWorkers; i++)
        {
            StartWorker();
        }
    }

    protected override void StartSingleWorker() => StartWorker();

    protected abstract IWorker CreateNewWorker();

    protected override void
        StartAnotherWorkerIfTooHighUsage(DateTime timeBeforeDelay, double tooHighUsage)
    {
        // A worker counts as busy when its jobs started after timeBeforeDelay, plus those still
        // running, add up to more than tooHighUsage seconds. Running jobs are measured up to now.
        // With jobs of 1.5 s and 1.2 s and a limit of 2.4, the sum of 2.7 marks the worker busy.
        // With no workers at all, All returns true.
        var shouldStartAnother = Workers
            .All(w =>
                w.Jobs.Where(pr => pr.StartTime > timeBeforeDelay || pr.StillRunning)
                    .Sum(pr => ((pr.EndTime ?? EnvironmentService.DateTimeService.UtcNow) - pr.StartTime)
                        .TotalSeconds) >
                tooHighUsage);

        if (shouldStartAnother && Workers.Count < ScalingSettings.MaxWorkers)
        {
            StartWorker();
        }
    }

    protected IWorker GetWorker()
    {
        // Only stopped workers with no crash time are reused; crashed ones are never restarted
        // here.
        var result = StoppedWorkers.Any(sw => sw.Crashed == null)
            ? StoppedWorkers.First(sw => sw.Crashed == null)
            : CreateNewWorker();

        // Taking the worker off the stopped list keeps it from being in both Workers and
        // StoppedWorkers once started.
        if (StoppedWorkers.Contains(result))
        {
            StoppedWorkers.Remove(result);
        }

        return result;
    }

    protected virtual void StartWorker()
    {
        var worker = GetWorker();
        Workers.Add(worker);
        worker.Start();
        OnRunningWorkersChanged();
    }
}
