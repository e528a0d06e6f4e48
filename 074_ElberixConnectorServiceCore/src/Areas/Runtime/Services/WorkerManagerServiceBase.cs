using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Runtime.Events;
using Elberix.Connector.Service.Core.Areas.Runtime.Model;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Runtime.Services
{
    /// <summary>
    /// Base class for all worker services that are responsible for multiple services
    /// </summary>
    public abstract class WorkerManagerServiceBase : BackgroundService, IWorkerManager
    {
        protected readonly ILogger Logger;
        private readonly IEventAggregator eventAggregator;
        protected IEventAggregator EventAggregator => eventAggregator;
        private readonly IScalingSettingsRepository scalingSettingsRepository;
        protected readonly IEnvironmentService EnvironmentService;
        /// <summary>
        /// Holds the host stopping token once ExecuteAsync runs and the default token before that.
        /// </summary>
        protected CancellationToken CancellationToken;

        private readonly SemaphoreSlim runningControl = new SemaphoreSlim(1);
        private readonly ConcurrentBag<WorkerError> workerErrors = new ConcurrentBag<WorkerError>();
        private readonly List<IdleWorker> recentlyIdleWorkers = new List<IdleWorker>();
        private CancellationTokenSource waitCancellationTokenSource;
        private double tooHighUsage;

        /// <summary>
        /// Returns default settings if no change api settings can be found for the service.
        /// </summary>
        /// <returns></returns>
        public abstract ServiceScalingSettings GetDefaultSettings();

        /// <summary>
        /// Name of this service. Must be identical to service name in installed version or
        /// the adjust settings service will not be able to automatically fetch the correct settings for this service.
        /// </summary>
        /// <value>The name.</value>
        public abstract string Name { get; }

        /// <summary>
        /// Starts the minimum workers, only called when the service is started.
        /// </summary>
        protected abstract void StartMinimumWorkers();

        /// <summary>
        /// Called when it's time to check if another worker should be started. Only called if for
        /// example CPU usage has been too high for a period of time.
        /// </summary>
        /// <param name="timeBeforeDelay">Time before delay.</param>
        /// <param name="tooHighUsage">CPU usage measured in seconds</param>
        protected abstract void StartAnotherWorkerIfTooHighUsage(DateTime timeBeforeDelay, double tooHighUsage);

        /// <summary>
        /// Starts a single worker, only called when no workers are running at all (i.e. after a service was stopped).
        /// </summary>
        protected abstract void StartSingleWorker();

        protected WorkerManagerServiceBase(
            ILogger logger, 
            IEventAggregator eventAggregator,
            IScalingSettingsRepository scalingSettingsRepository, 
            IEnvironmentService environmentService)
        {
            EnvironmentService = environmentService;
            Logger = logger;
            this.eventAggregator = eventAggregator;
            this.scalingSettingsRepository = scalingSettingsRepository;

            Workers = new List<IWorker>();
            StoppedWorkers = new List<IWorker>();
            waitCancellationTokenSource = new CancellationTokenSource();

            // Only events carrying this service's name reach the handlers, and they run on a
            // background thread.
            eventAggregator.GetEvent<ScalingSettingsChangedEvent>().Subscribe(ScalingSettingsChanged, ThreadOption.BackgroundThread, false, settings => settings.ServiceName == this.Name);
            eventAggregator.GetEvent<ScalingSettingsCacheClearedEvent>().Subscribe(ScalingSettingsCacheCleared, ThreadOption.BackgroundThread, false, (string settings) => settings == this.Name);
        }

        private void ScalingSettingsChanged(ServiceScalingSettings updatedScalingSettings)
        {
            ScalingSettings = updatedScalingSettings;
            // Usage budget in seconds for one interval. For example, a 30 s interval with a
            // threshold of 0.8 gives 24.
            tooHighUsage = ScalingSettings.IntervalToCheckForUsage.TotalSeconds * ScalingSettings.ThresholdForTooHighUsage;
        }

        private void ScalingSettingsCacheCleared(string name)
        {
            // Blocks the event thread until the repository returns.
            ScalingSettings = scalingSettingsRepository.GetScalingSettingsByServiceName(Name, CancellationToken.None).Result;
            tooHighUsage = ScalingSettings.IntervalToCheckForUsage.TotalSeconds * ScalingSettings.ThresholdForTooHighUsage;
        }

        private void ScalingSettingsRepositoryOnOnServicesScalingSettingUpdated(object sender, ServiceScalingSettings updatedScalingSettings)
        {
            if (updatedScalingSettings.ServiceName != ScalingSettings.ServiceName) return;

            ScalingSettings = updatedScalingSettings;
            tooHighUsage = ScalingSettings.IntervalToCheckForUsage.TotalSeconds * ScalingSettings.ThresholdForTooHighUsage;
        }

        /// <summary>
        /// List of running workers. Handled by the service manager implementation, no need to modify this list yourself.
        /// </summary>
        /// <value>The workers.</value>
        public IList<IWorker> Workers { get; }

        /// <summary>
        /// Specifies if individual logging should be performed for the workers, outputting a message for each executed job.
        /// </summary>
        public bool WorkerLoggingEnabled { get; set; }

        /// <summary>
        /// List of workers that has stopped. Handled by the service manager implementation, no need to modify this list yourself.
        /// </summary>
        /// <value>The workers.</value>
        protected IList<IWorker> StoppedWorkers { get; }

        /// <summary>
        /// Number of running workers
        /// </summary>
        /// <value>The running workers.</value>
        public int CurrentlyRunningWorkers => Workers?.Count ?? 0;

        /// <summary>
        /// Event raised when the status changes
        /// </summary>
        public event EventHandler StatusChanged;

        public void AddWorkerError(Guid workerId, Guid correlationId, string error)
        {
            workerErrors.Add(new WorkerError
                             {
                                 At = EnvironmentService.DateTimeService.UtcNow,
                                 CorrelationId = correlationId,
                                 WorkerId = workerId,
                                 Message = error
                             });
            // Listeners re-read the status and errors when an error is added.
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Get a list of running worker errors that is still relevant
        /// </summary>
        public List<WorkerError> GetWorkerErrors()
        {
            // Returns a copy, so callers never hold the live bag.
            return workerErrors.ToList();
        }

        protected virtual void OnRunningWorkersChanged()
        {
            eventAggregator.GetEvent<RunningWorkersChangedEvent>().Publish(new RunningWorkersChangedPayload
            {
                WorkerManagerName = Name,
                NumRunningWorkers = Workers.Count
            });
        }

        /// <summary>
        /// Scaling settings
        /// </summary>
        /// <value>The settings.</value>
        public ServiceScalingSettings ScalingSettings { get; set; }

        /// <summary>
        /// Logging category to use. By default the name of the worker manager.
        /// </summary>
        public virtual string LoggingCategory => Name;

        /// <summary>
        /// Current status of the service
        /// </summary>
        /// <value>The status.</value>
        public WorkerManagerStatus Status
        {
            get => status;
            // The event is raised on every assignment, even when the value is unchanged.
            protected set
            {
                status = value;
                StatusChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        WorkerManagerStatus status;

        /// <summary>
        /// Starts all running services again (that has been previously stopped)
        /// </summary>
        public void Start()
        {
            if (Status == WorkerManagerStatus.Running)
                return;

            // The old source was cancelled by Stop. A fresh one is linked to the host stopping
            // token so that shutdown still ends the delay.
            waitCancellationTokenSource.Dispose();
            waitCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken);
            // Stop took the only slot, so releasing two lets the loop's waiting WaitAsync through
            // and leaves one slot for the next Stop.
            runningControl.Release(2);
            // Errors are cleared on restart so the list only reflects the current run.
            workerErrors.Clear();
            Status = WorkerManagerStatus.Running;
        }

        /// <summary>
        /// Stops the specified reason.
        /// </summary>
        /// <param name="reason">Reason.</param>
        public void Stop(WorkerManagerStatus reason = WorkerManagerStatus.ManuallyStopped)
        {
            if (Status != WorkerManagerStatus.Running)
                return;

            // Taking the slot makes the loop block on its next pass, and cancelling the wait
            // source ends the current delay right away.
            runningControl.Wait(CancellationToken);
            waitCancellationTokenSource.Cancel();

            foreach (var worker in Workers)
            {
                worker.Stop();
                StoppedWorkers.Add(worker);
            }

            // Cleared after the loop because the list cannot change while it is enumerated.
            Workers.Clear();

            // After a stop, only non-crashed workers stay in the stopped record.
            var crashedWorkers = StoppedWorkers.Where(sw => sw.Crashed.HasValue).ToList();
            foreach (var worker in crashedWorkers)
                StoppedWorkers.Remove(worker);

            Status = reason;
            OnRunningWorkersChanged();
        }

        /// <summary>
        /// Number of workers to keep as a minimum.
        /// </summary>
        /// <value>The required workers.</value>
        protected virtual int MinimumRequiredWorkers => ScalingSettings.MinWorkers;

        /// <summary>
        /// Executes the service
        /// </summary>
        /// <param name="stoppingToken">Stopping token.</param>
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            try
            {
                CancellationToken = stoppingToken;

                // Workers is active from the start
                Status = WorkerManagerStatus.Running;

                // Null means no stored record. The defaults are saved so later changes have a
                // record to update.
                ScalingSettings = await scalingSettingsRepository.GetScalingSettingsByServiceName(Name, stoppingToken);

                // Create a default record if there not exists one
                if (ScalingSettings == null)
                {
                    ScalingSettings = GetDefaultSettings();
                    await scalingSettingsRepository.AddMonitoringSettingsAsync(ScalingSettings, stoppingToken);
                }

                StartMinimumWorkers();

                while (!stoppingToken.IsCancellationRequested)
                {
                    // Any error inside a pass is logged and the loop carries on, and it ends only
                    // when the stopping token is cancelled.
                    try
                    {
                        var intervalToCheckForUsage = ScalingSettings.IntervalToCheckForUsage;
                        // Recomputed every pass so live settings changes take effect on the next
                        // interval.
                        tooHighUsage = intervalToCheckForUsage.TotalSeconds * ScalingSettings.ThresholdForTooHighUsage;

                        // A count of zero means Stop holds the slot, so the loop parks here until
                        // Start releases it.
                        if (runningControl.CurrentCount == 0)
                            await runningControl.WaitAsync(stoppingToken);

                        // A cancelled source stays cancelled, so each pass needs a new one or
                        // Task.Delay would throw at once.
                        waitCancellationTokenSource.Dispose();
                        waitCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(CancellationToken);

                        // The snapshot lets Workers be changed inside the loop. These are workers
                        // that stopped on their own, for example after a failure.
                        var stoppedWorkers = Workers.Where(w => w.Stopped.HasValue).ToList();
                        foreach (var stoppedWorker in stoppedWorkers)
                        {
                            StoppedWorkers.Add(stoppedWorker);
                            Workers.Remove(stoppedWorker);
                            OnRunningWorkersChanged();
                        }

                        //for stuff like a connection-reject, the workers will fail and stop.
                        StartMinimumWorkers();

                        // Since no workers are running, we start a single one
                        if (Workers.Count == 0 && Status == WorkerManagerStatus.Running)
                            StartSingleWorker();

                        var timeBeforeDelay = EnvironmentService.DateTimeService.UtcNow;

                        KeepsJobsMethodCollectionUnderAThousand();
                        // Cancellation here means Stop or shutdown. Skipping the scaling steps
                        // lets the next pass check the semaphore and the stopping token first.
                        try
                        {
                            await Task.Delay(
                                intervalToCheckForUsage,
                                waitCancellationTokenSource.Token);
                        }
                        catch (OperationCanceledException)
                        {
                            // oh well, next iteration will just check on the change status again..
                            continue;
                        }

                        StartAnotherWorkerIfTooHighUsage(timeBeforeDelay, tooHighUsage);

                        var workersThatHasBeenIdle = Workers
                            .Where(w => w.BeenIdle(timeBeforeDelay))
                            .ToList();

                        // Keeps at most (idle minus MinimumRequiredWorkers) idle workers as
                        // candidates for retirement, since the busy counts cancel out. For
                        // example, with 5 workers, 4 idle and a minimum of 2, the calculation is 4
                        // - (1 + (2 - 1)) = 2. When the idle count is at or below the minimum,
                        // Take gets zero or a negative number and yields nothing.
                        if (workersThatHasBeenIdle.Any())
                            workersThatHasBeenIdle = workersThatHasBeenIdle.Take(
                                    workersThatHasBeenIdle.Count -
                                    (Workers.Count - workersThatHasBeenIdle.Count + (MinimumRequiredWorkers - (Workers.Count - workersThatHasBeenIdle.Count))))
                                .ToList();

                        // Workers not idle this interval lose one idle mark and are forgotten at
                        // zero, so idleness counts net rather than strictly consecutive intervals.
                        var workersNoLongerIdle = recentlyIdleWorkers
                            .Where(w => !workersThatHasBeenIdle.Contains(w.Worker))
                            .ToList();
                        foreach (var wasIdle in workersNoLongerIdle)
                        {
                            wasIdle.IdleCount--;
                            if (wasIdle.IdleCount == 0)
                                recentlyIdleWorkers.Remove(wasIdle);
                        }

                        foreach (var worker in workersThatHasBeenIdle)
                        {
                            var idleWorker = recentlyIdleWorkers.FirstOrDefault(tuple => tuple.Worker.Equals(worker));
                            if (idleWorker != null)
                                ++idleWorker.IdleCount;
                            else
                            {
                                idleWorker = new IdleWorker
                                {
                                    IdleCount = 1,
                                    Worker = worker
                                };
                                recentlyIdleWorkers.Add(idleWorker);
                            }

                            // A worker is stopped only once its count exceeds
                            // AllowedIdleIntervals. With 3 allowed, it stops on the fourth net
                            // idle interval.
                            if (idleWorker.IdleCount <= ScalingSettings.AllowedIdleIntervals)
                                continue;

                            // Retired workers stay in StoppedWorkers until
                            // CleanUpExpiredStoppedWorkers disposes them.
                            worker.Stop();
                            Workers.Remove(worker);
                            StoppedWorkers.Add(worker);
                            OnRunningWorkersChanged();
                        }

                        CleanUpExpiredStoppedWorkers();
                    }
                    catch (Exception e)
                    {
                        Logger.LogCritical($"Service manager ' {Name}', unhandled error. {e.Message}");
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Logger.LogTrace("Shutting down");
            }
            catch (Exception e)
            {
                Logger.LogCritical($"Unhandled error. {e.Message}");
            }

            // Reached after shutdown or a failure before the loop starts.
            Status = WorkerManagerStatus.Stopped;
        }

        /// <summary>
        /// Once a job list passes 5000 entries, the oldest 1000 are dropped each interval, so a
        /// list can stay above 4000.
        /// </summary>
        private void KeepsJobsMethodCollectionUnderAThousand()
        {
            try
            {
                foreach (var worker in Workers.Union(StoppedWorkers))
                {
                    if (worker.Jobs.Count > 5000)
                        worker.Jobs.RemoveRange(0, 1000); // remove first 1000
                }
            }
            catch
            {
                // concurrency exception, list being modified at the moment, wait and try again.
            }
        }

        [SuppressMessage("Maintainability", "CA1508:Avoid dead conditional code")]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                waitCancellationTokenSource.Dispose();
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only non-crashed workers that stopped more than MinutesToKeepStoppedWorkers ago expire.
        /// They are removed before being disposed.
        /// </summary>
        private void CleanUpExpiredStoppedWorkers()
        {
            var expiredWorkers = StoppedWorkers
                .Where(w => !w.Crashed.HasValue &&
                            w.Stopped.HasValue &&
                            (EnvironmentService.DateTimeService.UtcNow - w.Stopped.Value).TotalMinutes > ScalingSettings.MinutesToKeepStoppedWorkers)
                .ToList();

            foreach (var worker in expiredWorkers)
            {
                StoppedWorkers.Remove(worker);
                worker.Dispose();
            }
        }

        /// <summary>
        /// Tracks how many net intervals a worker has been idle.
        /// </summary>
        private sealed class IdleWorker
        {
            public IWorker Worker { get; set; }
            public int IdleCount { get; set; }
        }
    }
}
