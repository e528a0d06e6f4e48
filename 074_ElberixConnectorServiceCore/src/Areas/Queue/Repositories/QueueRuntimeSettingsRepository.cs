/*
 * Reads, updates and inserts queue runtime settings rows by queue name, each call opening its own
 * database context from the injected factory and disposing it on return. ModelConvert maps rows to
 * and from the settings DTO. Only an update that finds its row publishes
 * QueueRuntimeSettingsChangedEvent, carrying the new settings, the request context and the queue
 * name; inserts publish nothing.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.DbContext;
using Elberix.EventAggregator;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.Service.Core.Areas.Queue.Repositories
{
    using DBModel;
    using Model;
    using Events;
    using Runtime;
    using ModelConvert = DBModel.ModelConvert;
    using QueueRuntimeSettings = Model.QueueRuntimeSettings;

    internal class QueueRuntimeSettingsRepository<TDb> : IQueueRuntimeSettingsRepository where TDb : ConnectorDbContextBase
    {
        #region Dependencies
        private readonly IDbContextFactory<TDb> contextFactory;
        private readonly IEventAggregator eventAggregator;
        private readonly ILogger<QueueRuntimeSettingsRepository<TDb>> log;

        public QueueRuntimeSettingsRepository(IDbContextFactory<TDb> contextFactory,
            IEventAggregator eventAggregator,
            ILogger<QueueRuntimeSettingsRepository<TDb>> log)
        {
            this.contextFactory = contextFactory;
            this.eventAggregator = eventAggregator;
            this.log = log;
        }
        #endregion
        #region Implementation of IQueueRuntimeSettingsRepository
        public async Task<QueueRuntimeSettings> GetRuntimeSettingsByQueueNameAsync(string queueName, CancellationToken cancellationToken)
        {
            // A fresh context per call means no tracked entities are shared between calls.
            await using var db = await contextFactory.CreateDbContextAsync(cancellationToken);

            var runtimeSettings = await db.QueueRuntimeSettings.FirstOrDefaultAsync(p => p.QueueName == queueName, cancellationToken);

            // Null means no row has this queue name; if several match, FirstOrDefaultAsync returns
            // any one of them.
            return runtimeSettings is not null ? ModelConvert.ToDto(runtimeSettings) : null;
        }

        public async Task<int> UpdateRuntimeSettingsAsync(QueueRuntimeSettings settings, IRequestContext requestContext, CancellationToken cancellationToken)
        {
            await using var db = await contextFactory.CreateDbContextAsync(cancellationToken);
            var endpoint = await db.QueueRuntimeSettings.FirstOrDefaultAsync(endpoint => endpoint.QueueName == settings.QueueName, cancellationToken);

            // A missing row returns -1 rather than throwing, and no event is published, so callers
            // can tell it apart from zero rows saved.
            if (endpoint is null)
            {
                log.LogError("Attempt to update QueueRuntimeSettings without representation in database");
                return -1;
            }

            endpoint.RetryDelay = settings.RetryDelay;
            // This reassigns the name the row was just matched on, so the lookup key stays the
            // same.
            endpoint.QueueName = settings.QueueName;
            endpoint.MaxQueueLength = settings.MaxQueueLength;
            db.QueueRuntimeSettings.Update(endpoint);

            var rows = await db.SaveChangesAsync(cancellationToken);

            // Runs only after SaveChangesAsync returns, so subscribers see stored settings; a
            // failing save throws first and nothing is published.
            eventAggregator
                .GetEvent<QueueRuntimeSettingsChangedEvent>()
                .Publish(settings, requestContext, settings.QueueName);

            return rows;
        }

        public async Task<int> AddRuntimeSettingsAsync(QueueRuntimeSettings settings, CancellationToken cancellationToken)
        {
            await using var db = await contextFactory.CreateDbContextAsync(cancellationToken);
            await db.QueueRuntimeSettings.AddAsync(ModelConvert.FromDto(settings), cancellationToken);
            return await db.SaveChangesAsync(cancellationToken);
        }
        #endregion
    }
}
