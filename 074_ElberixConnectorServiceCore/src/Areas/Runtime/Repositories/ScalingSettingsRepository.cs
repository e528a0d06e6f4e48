/*
 * Caches each service's scaling settings in memory, keyed by service name, and loads them from the
 * database on a cache miss. Update and add write through to the database and evict that service's
 * entry so the next read reloads it. Update also publishes a change event. ClearCache evicts the
 * entry for every service in the table and then announces each one. Every operation opens its own
 * short-lived DbContext from the factory.
 */
using ServiceScalingSettings = Elberix.Connector.Service.Core.Areas.Runtime.Model.ServiceScalingSettings;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Runtime.DBModel;
using Elberix.Connector.Service.Core.DbContext;
using Elberix.EventAggregator;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using System;
using System.Linq;
using Elberix.Connector.Service.Core.Areas.Management;
using System.Threading.Tasks;
using System.Threading;
using Elberix.Connector.Service.Core.Areas.Runtime.Events;
using Elberix.Connector.Service.Core.Areas.Runtime.Model;
using ModelConvert = Elberix.Connector.Service.Core.Areas.Runtime.DBModel.ModelConvert;

namespace Elberix.Connector.Service.Core.Areas.Runtime.Repositories
{
    public class ScalingSettingsRepository<TDb> : IScalingSettingsRepository, ICanCacheData where TDb: ConnectorDbContextBase
    {
        private readonly IMemoryCache cache;
        private readonly IEventAggregator eventAggregator;
        private readonly IDbContextFactory<TDb> dbContextFactory;
        private readonly ILogger<QueueMonitoringSettingsRepository<TDb>> log;

        public ScalingSettingsRepository(IMemoryCache cache, IEventAggregator eventAggregator, IDbContextFactory<TDb> dbContextFactory, ILogger<QueueMonitoringSettingsRepository<TDb>> log)
        {
            this.cache = cache;
            this.eventAggregator = eventAggregator;
            this.dbContextFactory = dbContextFactory;
            this.log = log;
        }

        public async Task<ServiceScalingSettings> GetScalingSettingsByServiceName(string serviceName, CancellationToken cancellationToken)
        {
            // The key is the bare service name, the same key the other methods remove. A null
            // result for an unknown service is cached too, until it expires or is evicted.
            return await cache.GetOrCreateAsync(serviceName, async (entry) =>
            {
                // The entry stays alive while it is read at least every two hours. For example,
                // reads at 0h and 1.5h keep it until 3.5h if nothing touches it after that.
                entry.SlidingExpiration = TimeSpan.FromHours(2);
                await using var dbContext = await dbContextFactory.CreateDbContextAsync(cancellationToken);

                var settings = await dbContext.ServiceScalingSettings.FirstOrDefaultAsync(p => p.ServiceName == serviceName, cancellationToken);
                return settings != null ? settings.ToDto() : null;
            });
        }

        public async Task<int> UpdateMonitoringSettingsAsync(ServiceScalingSettings settings, CancellationToken cancellationToken)
        {
            // Eviction comes before the lookup, so it happens even when the row is missing and -1
            // is returned.
            cache.Remove(settings.ServiceName);

            await using var dbContext = await dbContextFactory.CreateDbContextAsync(cancellationToken);
            var dbObject = await dbContext.ServiceScalingSettings.FirstOrDefaultAsync(endpoint => endpoint.ServiceName == settings.ServiceName, cancellationToken);

            if (dbObject == null)
            {
                log.LogError("Attempt to update ServerEndpoint without representation in database");
                // -1 marks a missing row, apart from the 0 that SaveChangesAsync can return.
                return -1;
            }

            dbObject.AllowedIdleIntervals = settings.AllowedIdleIntervals;
            dbObject.IntervalToCheckForUsage = settings.IntervalToCheckForUsage;
            dbObject.ThresholdForTooHighUsage = settings.ThresholdForTooHighUsage;
            dbObject.MaxWorkers = settings.MaxWorkers;
            dbObject.MinWorkers = settings.MinWorkers;
            dbObject.MinutesToKeepStoppedWorkers = settings.MinutesToKeepStoppedWorkers;
            // The entity is marked as modified so SaveChangesAsync writes all its columns.
            dbContext.ServiceScalingSettings.Update(dbObject);

            var count = await dbContext.SaveChangesAsync(cancellationToken);

            // Subscribers receive the caller's settings object, and only after the save has
            // succeeded.
            eventAggregator.GetEvent<ScalingSettingsChangedEvent>().Publish(settings);

            return count;
        }

        public async Task<int> AddMonitoringSettingsAsync(ServiceScalingSettings settings, CancellationToken cancellationToken)
        {
            await using var dbContext = await dbContextFactory.CreateDbContextAsync(cancellationToken);
            await dbContext.ServiceScalingSettings.AddAsync(settings.FromDto(), cancellationToken);
            var count = await dbContext.SaveChangesAsync(cancellationToken);
            // Eviction comes after the save. A null cached by an earlier lookup of this service is
            // dropped, so the next read finds the new row.
            cache.Remove(settings.ServiceName);
            return count;
        }

        public async Task ClearCache(CancellationToken cancellationToken)
        {
            await using var dbContext = await dbContextFactory.CreateDbContextAsync(cancellationToken);
            // Only the names are read, so the rows are not tracked.
            var serviceList = await dbContext.ServiceScalingSettings.AsNoTracking().Select(s => s.ServiceName).ToListAsync(cancellationToken);
            foreach (var service in serviceList)
            {
                cache.Remove(service);
            }

            // Every entry is evicted before any event is published, so a handler that reloads one
            // service never reads another service's stale entry.
            foreach (var service in serviceList)
            {
                eventAggregator.GetEvent<ScalingSettingsCacheClearedEvent>().Publish(service);
            }
        }
    }
}
