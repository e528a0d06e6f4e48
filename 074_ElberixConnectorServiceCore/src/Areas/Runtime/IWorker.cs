using System;
using System.Collections.Generic;

namespace Elberix.Connector.Service.Core.Areas.Runtime;

/// <summary>
/// Workers compare by identity through IEquatable, and Dispose releases whatever the worker holds
/// once it is no longer tracked.
/// </summary>
public interface IWorker : IDisposable, IEquatable<IWorker>
{
    /// <summary>
    /// Unique ID of the worker
    /// </summary>
    Guid Id { get; }

    /// <summary>
    /// Status of the worker
    /// </summary>
    string Status { get; set; }

    /// <summary>
    /// The <see cref="HttpEndpoint" /> associated with the worker
    /// </summary>
    Partner.Model.HttpEndpoint Endpoint { get; }

    /// <summary>
    /// Each timestamp stays null until the matching event has happened at least once for this
    /// worker.
    /// </summary>
    DateTime? Started { get; }
    DateTime? Stopped { get; }
    DateTime? LastRun { get; }
    DateTime? Crashed { get; }

    /// <summary>
    /// This is a mutable list exposed directly, so callers share it with the worker rather than
    /// getting a snapshot.
    /// </summary>
    List<Job> Jobs { get; }

    int FinishedJobCount { get; }

    /// <summary>
    /// Start the worker
    /// </summary>
    void Start();

    /// <summary>
    /// Stop the worker
    /// </summary>
    void Stop();

    /// <summary>
    /// True if the worker hasn't been running (and hasn't finished any jobs) since the given moment
    /// </summary>
    bool BeenIdle(DateTime since);
}
