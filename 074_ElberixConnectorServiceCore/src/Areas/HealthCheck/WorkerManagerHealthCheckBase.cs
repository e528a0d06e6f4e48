/*
 * Maps a worker manager's state to a health result, checked in order: partially stopped, workers
 * at MaxWorkers, at least 90% of MaxWorkers, then running with workers. Otherwise the result is
 * Unhealthy, for example when the manager is not running. CheckHealthAsync is virtual so
 * subclasses can replace these capacity rules.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;

namespace Elberix.Connector.Service.Core.Areas.HealthCheck;

public abstract class WorkerManagerHealthCheckBase<T>(T service)
    : IHealthCheck
    where T : IWorkerManager
{
    public virtual async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = new CancellationToken())
    {
        await Task.Delay(0, cancellationToken);

        if (service.Status == WorkerManagerStatus.PartiallyStopped)
        {
            return HealthCheckResult.Degraded("Partially stopped");
        }
            
        // Equality is tested before the ratio so that the full case gets its own message.
        if (service.CurrentlyRunningWorkers == service.ScalingSettings.MaxWorkers)
        {
            return HealthCheckResult.Degraded("Running at max capacity");
        }
            
        // For example, 9 of 10 workers gives 0.9 and reports Degraded, while 8 of 10 gives 0.8 and
        // falls through.
        if (((float)service.CurrentlyRunningWorkers / service.ScalingSettings.MaxWorkers) >= 0.9)
        {
            return HealthCheckResult.Degraded("Running at close to max capacity");
        }

        if (service.Status == WorkerManagerStatus.Running && service.CurrentlyRunningWorkers > 0)
        {
            return HealthCheckResult.Healthy(data: new Dictionary<string, object>
            {
                { "NumberOfWorkersRunning", service.CurrentlyRunningWorkers },
                { "MinNumberOfWorkers", service.ScalingSettings.MinWorkers },
                { "MaxNumberOfWorkers", service.ScalingSettings.MaxWorkers },
                { "Errors", service.GetWorkerErrors().OrderBy(s => s.At).Select(s => $"{s.At.ToUniversalTime():O}: {s.Message}").Take(20) },
            });
        }

        return new HealthCheckResult(Microsoft.Extensions.Diagnostics.HealthChecks.HealthStatus.Unhealthy, "Service is not running");
    }
}
