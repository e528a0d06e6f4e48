/*
 * Base for background workers that repeatedly wait for one job, run it and record the outcome.
 * Start creates a cancellation source for each run, linked to the token given at construction, and
 * launches ExecuteWorker on the thread pool. That loop calls the derived WaitForJob and DoJob,
 * adds a Job entry with start and end times to Jobs, and counts finished jobs. Every assignment to
 * Status publishes a WorkerStatusChangedEvent. Cancellation ends the loop quietly, while other
 * exceptions end it, set Crashed and report to the manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Runtime.Events;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Shared;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Runtime;

public abstract class WorkerBase<TJobRequest> : IWorker, IDisposable, IEquatable<IWorker>
{
    /// <summary>
    /// Token from the constructor; every run's source is linked to it, so cancelling it stops any
    /// run.
    /// </summary>
    private readonly CancellationToken mainCancellationToken;
    private readonly IEventAggregator eventAggregator;
    /// <summary>
    /// Source for the current run; each Start replaces it and Stop cancels it.
    /// </summary>
    public CancellationTokenSource CancellationTokenSource;
    protected readonly IEnvironmentService EnvironmentService;
    protected readonly IWorkerManager Manager;
    private string status;
    private Task task;
    /// <summary>
    /// Set by Dispose so that the catch-all in ExecuteWorker ignores errors caused by disposal.
    /// </summary>
    private bool isDisposing;

    protected WorkerBase(
        IWorkerManager manager,
        IEventAggregator eventAggregator, IEnvironmentService environmentService, ILogger logger,
        CancellationToken cancellationToken)
    {
        this.Id = environmentService.GuidService.NewGuid();
        this.Manager = manager;
        this.Logger = logger;
        this.eventAggregator = eventAggregator;
        this.Jobs = new List<Job>();
        this.mainCancellationToken = cancellationToken;
        this.EnvironmentService = environmentService;
    }

    protected ILogger Logger;

    public Guid Id { get; }
    public HttpEndpoint Endpoint { get; set; }
    public DateTime? Started { get; set; }
    public DateTime? Stopped { get; set; }
    public DateTime? LastRun { get; set; }
    public DateTime? Crashed { get; set; }
    public List<Job> Jobs { get; set; }
    public int FinishedJobCount { get; set; }

    public void Start()
    {
        this.Started = this.EnvironmentService.DateTimeService.UtcNow;
        Stopped = null;
        // Disposing the previous run's source lets Start be called again after Stop.
        CancellationTokenSource?.Dispose();
        this.CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(this.mainCancellationToken);
        // ExecuteWorker returns void, so Task.Run takes it as an Action. This task therefore
        // completes when the loop first awaits, not when the worker stops; Stopped and Status
        // report the real end.
        this.task = Task.Run(this.ExecuteWorker, this.mainCancellationToken);
    }

    /// <summary>
    /// Only signals cancellation. The loop ends at its next check of the token or when a pending
    /// wait throws OperationCanceledException.
    /// </summary>
    public void Stop() => this.CancellationTokenSource.Cancel();

    /// <summary>
    /// True when no job started after since and none is still running; a finished job that started
    /// before since does not count.
    /// </summary>
    public bool BeenIdle(DateTime since) => !this.Jobs.Any(pr => pr.StartTime > since || pr.StillRunning);

    private async void ExecuteWorker()
    {
        try
        {
            while (!this.CancellationTokenSource.Token.IsCancellationRequested)
            {
                this.Logger.LogInformation($"Worker [{this.Id}] - Waiting for work");
                this.Status = "Waiting for work";
                var request = await this.WaitForJob(CancellationTokenSource.Token);
                // A null request, such as one cancelled while queued, means there is nothing to
                // run, and the loop waits again.
                if (request != null)
                {
                    this.Status = "Got work";
                    var job = new Job();

                    // With manager logging on, log calls during the job go through a JobLogger
                    // tied to this job. The finally block unwraps it to ActualLogger, so wrappers
                    // do not pile up across jobs.
                    if (this.Manager.WorkerLoggingEnabled)
                        this.Logger = new JobLogger(this.Logger, job, this.EnvironmentService.DateTimeService);

                    this.Jobs.Add(job);

                    try
                    {
                        job.StartTime = this.EnvironmentService.DateTimeService.UtcNow;
                        await this.DoJob(request, CancellationTokenSource.Token);
                    }
                    finally
                    {
                        // Runs even when DoJob throws, so a failed job still gets an end time and
                        // is counted as finished.
                        job.EndTime = this.EnvironmentService.DateTimeService.UtcNow;
                        this.FinishedJobCount++;

                        if (this.Manager.WorkerLoggingEnabled)
                        {
                            if (this.Logger is JobLogger jl) this.Logger = jl.ActualLogger;
                        }
                    }

                    this.Status = "Done with work";
                    this.LastRun = job.EndTime;
                }
            }
        }
        catch (OperationCanceledException)
        {
            // Cancellation from Stop or from the constructor token is a normal stop, not a crash.
            this.Status = "Stopped";
            this.Logger.LogInformation($"Worker [{this.Id}] - stopped");
        }
        catch (CriticalWorkerFailureException f)
        {
            // A critical failure carries its own correlation id for the manager's error record.
            this.Logger.LogCritical(f.Message);
            this.Status = f.Message;
            this.Crashed = this.EnvironmentService.DateTimeService.UtcNow;
            this.Manager.AddWorkerError(this.Id, f.CorrelationId, f.Message);
        }
        catch (Exception e)
        {
            //Will happen after disposal due to the dispose pattern in this class. There are possibilities that cts in manager is disposed before shutdown is complete
            //Lets ignore this exception
            if (this.isDisposing)
                return;
            
            // Any other exception ends the loop and is reported with Guid.Empty, since no
            // correlation id is known.
            this.Logger.LogCritical($"Worker [{this.Id}] crashed, " + e.Message);
            this.Status = "Crashed, " + e.Message;
            this.Crashed = this.EnvironmentService.DateTimeService.UtcNow;
            this.Manager.AddWorkerError(this.Id, Guid.Empty, e.Message);
        }

        // Reached on every exit except the disposal case, which returns early.
        this.Stopped = this.EnvironmentService.DateTimeService.UtcNow;
    }

    protected abstract Task<TJobRequest> WaitForJob(CancellationToken cancellationToken);
    protected abstract Task DoJob(TJobRequest request, CancellationToken cancellationToken);

    public string Status
    {
        get => status;
        set
        {
            // Publishes on every assignment, even when the value is unchanged.
            status = value;
            this.eventAggregator.GetEvent<WorkerStatusChangedEvent>()
                .Publish(new WorkStatusChangedPayload { Status = status, Worker = this });
        }
    }

    protected virtual Task<MessageValidationResults> ValidateInput(
        TJobRequest request, CancellationToken cancellationToken)
    {
        // The base check only rejects a null request; derived classes add their own rules.
        if (request == null)
            return Task.FromResult(new MessageValidationResults
            {
                ErrorMessages = new List<string> { "Request was null" }
            });

        return Task.FromResult(new MessageValidationResults());
    }

    /// <summary>
    /// Produces one message per line: A wrapping B wrapping C gives "A", "B" and "C", each followed
    /// by a newline.
    /// </summary>
    protected static string AggregateMessages(Exception ex) =>
        InnerExceptions(ex).Aggregate(new StringBuilder(), (sb, e) => sb.AppendLine(e.Message), sb => sb.ToString());

    /// <summary>
    /// Walks depth-first: the exception itself, then each member of an AggregateException, then the
    /// InnerException chain. maxDepth drops by one per level, so at most five levels are visited.
    /// </summary>
    private static IEnumerable<Exception> InnerExceptions(Exception ex, int maxDepth = 5)
    {
        if (ex == null) yield break;
        if (maxDepth <= 0) yield break;
        yield return ex;
        if (ex is AggregateException ae)
        {
            foreach (var ieInner in ae.InnerExceptions.SelectMany(
                         ie => InnerExceptions(ie, maxDepth - 1)))
            {
                yield return ieInner;
            }
        }

        foreach (var ieInner in InnerExceptions(ex.InnerException, maxDepth - 1))
        {
            yield return ieInner;
        }
    }

    public override string ToString() => $"Id={this.Id.ToString()}, ProcessedRequests={this.FinishedJobCount}";

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The flag is raised before the source is disposed, so a loop that fails on the
            // disposed source is not reported as a crash.
            isDisposing = true;
            CancellationTokenSource?.Dispose();
            this.task?.Dispose();
        }
    }

    /// <inheritdoc />
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    #region Equality

    /// <inheritdoc />
    public bool Equals(IWorker other)
    {
        if (other is null)
            return false;
        if (ReferenceEquals(this, other))
            return true;
        // Identity is the Id created at construction.
        return this.Id.Equals(other.Id);
    }

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
        if (obj is null)
            return false;
        if (ReferenceEquals(this, obj))
            return true;
        // Objects of different runtime types are not equal here, even when they share an Id.
        if (obj.GetType() != this.GetType())
            return false;
        return this.Equals((IWorker)obj);
    }

    /// <inheritdoc />
    public override int GetHashCode() => -1;

    /// <summary>
    /// Both operators go through object.Equals, which handles nulls and then calls the overridden
    /// Equals(object).
    /// </summary>
    public static bool operator ==(WorkerBase<TJobRequest> left, WorkerBase<TJobRequest> right) =>
        Equals(left, right);

    public static bool operator !=(WorkerBase<TJobRequest> left, WorkerBase<TJobRequest> right) =>
        !Equals(left, right);

    #endregion
}
