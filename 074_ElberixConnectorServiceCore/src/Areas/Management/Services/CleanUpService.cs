/*
 * Deletes CacheRefresh rows older than 24 hours, first 15 minutes after start and then every 24
 * hours.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.DbContext;

namespace Elberix.Connector.Service.Core.Areas.Management.Services;

public class CleanUpService<TDb>(IDbContextFactory<TDb> dbContextFactory, IEnvironmentService environmentService) : BackgroundService where TDb : ConnectorDbContextBase
{
    private readonly TimeSpan delayTimeSpan = TimeSpan.FromHours(24);

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        await Task.Delay(TimeSpan.FromMinutes(15), stoppingToken);

        while (!stoppingToken.IsCancellationRequested)
        {
            // An exception here is caught, so one failed run does not end this loop; the next
            // run retries after the delay.
            try
            {
                await CleanTooOldEntries(stoppingToken);
            }
            catch (Exception) when (!stoppingToken.IsCancellationRequested)
            {
            }

            // A cancelled token makes either delay throw, which ends the loop.
            await Task.Delay(delayTimeSpan, stoppingToken);
        }
    }

    private async Task CleanTooOldEntries(CancellationToken cancellationToken)
    {
        await using TDb dbContext = await dbContextFactory.CreateDbContextAsync(cancellationToken);

        // Example: at 12:00 UTC the cutoff is 12:00 the day before; a row stamped exactly at the
        // cutoff stays.
        var tooOld = environmentService.DateTimeService.UtcNow.Subtract(TimeSpan.FromHours(24));

        // The query has not run yet; RemoveRange enumerates it, loading the matching rows so they
        // are tracked and deleted on save.
        var entriesTooOld = dbContext.CacheRefreshes.Where(log => log.At < tooOld);
        
        dbContext.CacheRefreshes.RemoveRange(entriesTooOld);
        await dbContext.SaveChangesAsync(cancellationToken);
    }
}
