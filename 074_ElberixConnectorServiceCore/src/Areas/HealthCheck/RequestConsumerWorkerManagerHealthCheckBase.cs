/*
 * Health check for worker managers that run workers per partner, so capacity is MaxWorkers times
 * NumberOfPartners rather than MaxWorkers alone. It overrides the base check but keeps the same
 * order of tests: partially stopped, full, nearly full, running, and otherwise Unhealthy.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;

namespace Elberix.Connector.Service.Core.Areas.HealthCheck;

public class RequestConsumerWorkerManagerHealthCheckBase<T> : WorkerManagerHealthCheckBase<T>
    where T : IRequestConsumerWorkerManager
{
    private readonly T workerManager;

    public RequestConsumerWorkerManagerHealthCheckBase(T workerManager)
        : base(workerManager)
    {
        this.workerManager = workerManager;
    }

    public override async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = new CancellationToken())
    {
        await Task.Delay(0, cancellationToken);

        if (workerManager.Status == WorkerManagerStatus.PartiallyStopped)
        {
            return HealthCheckResult.Degraded("Partially stopped");
        }

        // Full capacity needs at least one running worker. For example, MaxWorkers 5 and 3
        // partners make 15 the limit.
        if (workerManager.CurrentlyRunningWorkers > 0
            && workerManager.CurrentlyRunningWorkers == workerManager.ScalingSettings.MaxWorkers * workerManager.NumberOfPartners)
        {
            return HealthCheckResult.Degraded("Running at max capacity");
        }

        // For example, 14 of 15 workers gives about 0.93 and reports Degraded, while 13 of 15
        // gives about 0.87 and falls through.
        if ((workerManager.CurrentlyRunningWorkers / ((float)workerManager.ScalingSettings.MaxWorkers * workerManager.NumberOfPartners)) >= 0.9)
        {
            return HealthCheckResult.Degraded("Running at close to max capacity");
        }

        if (workerManager.Status == WorkerManagerStatus.Running && workerManager.CurrentlyRunningWorkers > 0)
        {
            // Errors are sorted oldest first and capped at the 20 oldest, each shown as a UTC
            // round-trip timestamp followed by its message.
            return HealthCheckResult.Healthy(data: new Dictionary<string, object>
            {
                { "NumberOfWorkersRunning", workerManager.CurrentlyRunningWorkers },
                { "MinNumberOfWorkers", workerManager.ScalingSettings.MinWorkers },
                { "MaxNumberOfWorkers", workerManager.ScalingSettings.MaxWorkers },
                { "Errors", workerManager.GetWorkerErrors().OrderBy(s => s.At).Select(s => $"{s.At.ToUniversalTime():O}: {s.Message}").Take(20) },
            });
        }

        return new HealthCheckResult(Microsoft.Extensions.Diagnostics.HealthChecks.HealthStatus.Unhealthy, "Service is not running");
    }
}
