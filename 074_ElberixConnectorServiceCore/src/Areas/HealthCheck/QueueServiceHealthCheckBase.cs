/*
 * Reports the health of a queue service from its status and queue lengths. The checks run in
 * order: not accepting messages, then a request queue at least 85% full, both Degraded; otherwise
 * Healthy. Every result carries the same four data values.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Elberix.Connector.Service.Core.Areas.Queue.Services;

namespace Elberix.Connector.Service.Core.Areas.HealthCheck;

public abstract class QueueServiceHealthCheckBase<T>(T queueService)
    : IHealthCheck
    where T : IQueueService
{
    public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken)
    {
        // A zero delay still throws if the token is already cancelled, before any queue is read.
        await Task.Delay(0, cancellationToken);
            
        var queueStatus = queueService.GetQueueStatus();
        var itemsInRequestQueue = queueService.GetRequestQueueLength();
        var itemsInResponseQueue = queueService.GetResponseQueueLength();

        if (!queueStatus.AcceptsMessages)
        {
            return HealthCheckResult.Degraded("Currently not accepting new messages", data: new Dictionary<string, object>
            {
                { "ItemsInRequestQueue", itemsInRequestQueue },
                { "ItemsInResponseQueue", itemsInResponseQueue },
                { "Status", queueStatus.StatusMessage },
                { "MaxQueueLength", queueService.RuntimeSettings.MaxQueueLength },
            });
        }
            
        // Only the request queue counts toward fullness. The float cast stops integer division
        // from truncating the ratio to 0. For example, 85 items with MaxQueueLength 100 gives 0.85
        // and reports Degraded, while 84 stays Healthy.
        if (((float)itemsInRequestQueue / queueService.RuntimeSettings.MaxQueueLength) >= 0.85)
        {
            return HealthCheckResult.Degraded("Queue is almost full", data: new Dictionary<string, object>
            {
                { "ItemsInRequestQueue", itemsInRequestQueue },
                { "ItemsInResponseQueue", itemsInResponseQueue },
                { "Status", queueStatus.StatusMessage },
                { "MaxQueueLength", queueService.RuntimeSettings.MaxQueueLength },
            });
        }
            
        return HealthCheckResult.Healthy(data: new Dictionary<string, object>
        {
            { "ItemsInRequestQueue", itemsInRequestQueue },
            { "ItemsInResponseQueue", itemsInResponseQueue },
            { "Status", queueStatus.StatusMessage },
            { "MaxQueueLength", queueService.RuntimeSettings.MaxQueueLength },
        });
    }
}
