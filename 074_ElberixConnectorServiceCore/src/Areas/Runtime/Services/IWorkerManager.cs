/*
 * Contract for a named component that starts and stops a list of workers, reports how many run,
 * collects per-worker errors, and exposes a status with a StatusChanged event.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Service.Core.Areas.Runtime.Services;

public interface IWorkerManager
{
    Model.ServiceScalingSettings ScalingSettings { get; }

    string Name            { get; }
    string LoggingCategory { get; }

    WorkerManagerStatus Status { get; }

    void Start();
    /// <summary>
    /// The reason is a WorkerManagerStatus value; omitting it passes ManuallyStopped.
    /// </summary>
    void Stop(WorkerManagerStatus reason = WorkerManagerStatus.ManuallyStopped);

    int CurrentlyRunningWorkers { get; }

    event EventHandler StatusChanged;

    void                    AddWorkerError(Guid workerId, Guid correlationId, string error);
    List<WorkerError>       GetWorkerErrors();
    IList<IWorker>          Workers { get; }
    bool                    WorkerLoggingEnabled { get; set; }
}
