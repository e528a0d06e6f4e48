/*
 * Deletes queue event log rows older than fourteen days from a hosted background loop. The first
 * pass runs ten minutes after start, and each later pass runs 24 hours after the previous one.
 * Each pass opens a fresh context from the factory and runs one set-based delete. Cancelling
 * during a delay ends the loop by throwing out of ExecuteAsync.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Monitor.DBModel;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Service.Core.Areas.Monitor.Services;

public class CleanUpService<TDb>(
    IDbContextFactory<TDb> dbContextFactory,
    IEnvironmentService environmentService)
    : BackgroundService
    where TDb : ConnectorDbContextBase
{
    private readonly TimeSpan delayTimeSpan = TimeSpan.FromHours(24);

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        await Task.Delay(TimeSpan.FromMinutes(10), stoppingToken);
        
        while (!stoppingToken.IsCancellationRequested)
        {
            // A failed run is caught, so the next run retries after the delay.
            try
            {
                await CleanQueueEventLog(stoppingToken);
            }
            catch (Exception) when (!stoppingToken.IsCancellationRequested)
            {
            }

            await Task.Delay(delayTimeSpan, stoppingToken);
        }
    }

    private async Task CleanQueueEventLog(CancellationToken cancellationToken)
    {
        await using var context = await dbContextFactory.CreateDbContextAsync(cancellationToken);

        // The cutoff is the clock service's UTC now minus 14 days, and the comparison below is
        // strict, so a row whose At equals the cutoff is kept.
        var tooOld = environmentService.DateTimeService.UtcNow.Subtract(TimeSpan.FromDays(14));
        
        // ExecuteDeleteAsync sends one DELETE to the database without loading entities or needing
        // SaveChanges.
        await context.QueueEventLog.Where(log => log.At < tooOld).ExecuteDeleteAsync(cancellationToken);
    }
}
