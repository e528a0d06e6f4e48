/*
 * Keeps repository caches in step across machines that share one database. When configuration,
 * partner or scaling settings change here, a handler writes a CacheRefresh row with this machine's
 * name. A loop polls every 60 seconds for rows from other machines since the last poll. It then
 * clears the cache of the repository a row names, or every cache when the row names none.
 * lastCheck carries the poll time between runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Events;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Management.DBModel;
using Elberix.Connector.Service.Core.Areas.Partner.Events;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime.Events;
using Elberix.Connector.Service.Core.Areas.Runtime.Model;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.Connector.Service.Core.DbContext;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Management.Services;

public class CacheRefreshManagementService<TDb>(IDbContextFactory<TDb> dbContextFactory, IEnvironmentService environmentService, IEventAggregator eventAggregator,
    IEnumerable<ICanCacheData> repositories, ILogger<CacheRefreshManagementService<TDb>> logger) : BackgroundService where TDb : ConnectorDbContextBase
{
    /// <summary>
    /// Built once from the injected sequence; each lookup in LookForCacheChanges scans this list.
    /// </summary>
    private readonly List<ICanCacheData> repositories = repositories.ToList();
    private readonly TimeSpan delayTimeSpan = TimeSpan.FromSeconds(60);
    /// <summary>
    /// UTC time of the previous poll; only rows with At later than this are read.
    /// </summary>
    private DateTime lastCheck;

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // Set before the startup delay, so rows other machines write during those 25 seconds are
        // still seen by the first poll.
        lastCheck = environmentService.DateTimeService.UtcNow;

        await Task.Delay(TimeSpan.FromSeconds(25), stoppingToken);
        
        // Handlers are subscribed only after the delay, so local changes published before then
        // write no row.
        eventAggregator.GetEvent<ConfigurationUpdatedEvent>().Subscribe(ConfigurationUpdated, ThreadOption.BackgroundThread);
        eventAggregator.GetEvent<PartnerUpdatedEvent>().Subscribe(PartnerUpdated, ThreadOption.BackgroundThread);
        eventAggregator.GetEvent<ScalingSettingsChangedEvent>().Subscribe(ScalingSettingsUpdated, ThreadOption.BackgroundThread);
        
        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                await LookForCacheChanges(stoppingToken);
            }
            catch(Exception exception)
            {
                logger.LogWarning(exception, "Failed to refresh cache status");
            }

            // A cancelled token makes this delay throw, which ends ExecuteAsync; a failed poll
            // only logs and waits.
            await Task.Delay(delayTimeSpan, stoppingToken);
        }
    }

    private void ScalingSettingsUpdated(ServiceScalingSettings obj)
    {
        try
        {
            using var dbContext = dbContextFactory.CreateDbContext();
            // Stores the full type name, the string LookForCacheChanges compares with each
            // repository's runtime type, here the closed generic ScalingSettingsRepository name
            // for this TDb.
            dbContext.CacheRefreshes.Add(new CacheRefresh { At = environmentService.DateTimeService.UtcNow, MachineName = Environment.MachineName, Repository = typeof(ScalingSettingsRepository<TDb>).FullName! });
            dbContext.SaveChanges();
        }
        catch(Exception exception)
        {
            logger.LogWarning(exception, "Failed to store cache refresh need, scaling settings changed");
        }
    }
    
    private void PartnerUpdated(IPartner obj)
    {
        try
        {
            using var dbContext = dbContextFactory.CreateDbContext();
            dbContext.CacheRefreshes.Add(new CacheRefresh { At = environmentService.DateTimeService.UtcNow, MachineName = Environment.MachineName, Repository = typeof(PartnerRepository<TDb>).FullName! });
            dbContext.SaveChanges();
        }
        catch(Exception exception)
        {
            logger.LogWarning(exception, "Failed to store cache refresh need, partner updated");
        }
    }
    
    private void ConfigurationUpdated(ConnectorConfigurationSlim obj)
    {
        try
        {
            using var dbContext = dbContextFactory.CreateDbContext();
            // No repository type has this name, so other machines fall back to clearing every
            // cache after a configuration change.
            dbContext.CacheRefreshes.Add(new CacheRefresh { At = environmentService.DateTimeService.UtcNow, MachineName = Environment.MachineName, Repository = "" });
            dbContext.SaveChanges();
        }
        catch(Exception exception)
        {
            logger.LogWarning(exception, "Failed to store cache refresh need, configuration updated");
        }
    }
    
    private async Task LookForCacheChanges(CancellationToken cancellationToken)
    {
        await using TDb dbContext = await dbContextFactory.CreateDbContextAsync(cancellationToken);

        // The filter runs in the database and keeps rows newer than the last poll that another
        // machine wrote.
        var cacheRefreshes = await dbContext.CacheRefreshes.Where(cr => cr.At > lastCheck && cr.MachineName != Environment.MachineName).ToListAsync(cancellationToken);
        // The next poll starts from the time this one ran, not from the newest row's At.
        lastCheck = environmentService.DateTimeService.UtcNow;
        
        foreach(var cacheRefresh in cacheRefreshes)
        {
            // Duplicate rows for one repository clear its cache once per row.
            var repository = repositories.FirstOrDefault(r => r.GetType().FullName == cacheRefresh.Repository);

            if(repository is null)
            {
                // For an unmatched name, every repository clears its cache, one after another.
                foreach(var r in repositories)
                {
                    await r.ClearCache(cancellationToken);
                }

                continue;
            }

            await repository.ClearCache(cancellationToken);
        }
    }
}
