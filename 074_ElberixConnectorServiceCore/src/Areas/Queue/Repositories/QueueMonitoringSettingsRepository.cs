/*
 * Stores per-queue monitoring settings in the database and serves reads through an in-memory cache
 * keyed by queue name. Each call creates and disposes its own context from the factory. The update
 * and add methods both evict that queue's cache entry so the next lookup reloads from the
 * database, and raise an event carrying the caller's settings after saving.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.DbContext;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using ModelConvert = Elberix.Connector.Service.Core.Areas.Queue.DBModel.ModelConvert;
namespace Elberix.Connector.Service.Core.Areas.Queue.Repositories;
public class QueueMonitoringSettingsRepository<TDb>(IMemoryCache cache, IDbContextFactory<TDb> contextFactory, ILogger<QueueMonitoringSettingsRepository<TDb>> log) : IQueueMonitoringSettingsRepository
    where TDb : ConnectorDbContextBase
{
    public event EventHandler<QueueMonitoringSettings>? QueueMonitoringAdded;
    public event EventHandler<QueueMonitoringSettings>? QueueMonitoringUpdated;

    public async Task<int> UpdateMonitoringSettingsAsync(QueueMonitoringSettings settings,
        CancellationToken cancellationToken)
    {
        // Evicts the cached copy first, so the next lookup rereads the database instead of serving
        // the old values.
        cache.Remove(settings.QueueName);
        await using var context = await contextFactory.CreateDbContextAsync(cancellationToken);
        var queueMonitoringSettings = await context.QueueMonitoringSettings.FirstOrDefaultAsync(
            endpoint => endpoint.QueueName == settings.QueueName, cancellationToken);

        // Returns -1 when no row matches, which callers can tell apart from the zero-or-more count
        // that SaveChangesAsync returns.
        if (queueMonitoringSettings == null)
        {
            log.LogError("Attempt to update ServerEndpoint without representation in database");
            return -1;
        }

        // Only these five fields are copied; QueueName stays as stored, since it is the lookup and
        // cache key.
        queueMonitoringSettings.LogIncomingMessages = settings.LogIncomingMessages;
        queueMonitoringSettings.BasePath = settings.BasePath;
        queueMonitoringSettings.LogOutgoingMessages = settings.LogOutgoingMessages;
        queueMonitoringSettings.IncomingMessagesPath = settings.IncomingMessagesPath;
        queueMonitoringSettings.OutgoingMessagesPath = settings.OutgoingMessagesPath;
            
        context.QueueMonitoringSettings.Update(queueMonitoringSettings);
        var result = await context.SaveChangesAsync(cancellationToken);
        // The event carries the caller's object, not the tracked entity, and fires only after the
        // save succeeds.
        QueueMonitoringUpdated?.Invoke(this, settings);
        return result;
    }

    public async Task<int> AddMonitoringSettingsAsync(QueueMonitoringSettings settings,
        CancellationToken cancellationToken)
    {
        await using var context = await contextFactory.CreateDbContextAsync(cancellationToken);
        var dbModel = ModelConvert.FromDto(settings);
        await context.QueueMonitoringSettings.AddAsync(dbModel, cancellationToken);
        var result = await context.SaveChangesAsync(cancellationToken);
        // Eviction clears any null cached by an earlier lookup for this not-yet-stored queue.
        cache.Remove(settings.QueueName);
        QueueMonitoringAdded?.Invoke(this, settings);
        return result;
    }

    public async Task<QueueMonitoringSettings?> GetMonitoringSettingsByQueueNameAsync(string queueName,
        CancellationToken cancellationToken)
    {
            
        return await cache.GetOrCreateAsync(queueName, async entry =>
        {
            // The entry lives while it is read at least once every two hours.
            entry.SlidingExpiration = TimeSpan.FromHours(2);
            await using var context = await contextFactory.CreateDbContextAsync(cancellationToken);
            var dbModel = await context.QueueMonitoringSettings
                .FirstOrDefaultAsync(cm => cm.QueueName == queueName, cancellationToken);
            // A null result is cached too, so a missing queue stays missing until expiry or a
            // later add.
            return dbModel != null ? ModelConvert.ToDto(dbModel) : null;
        });
    }
}
