/*
 * Buffers queue-length notifications from the event aggregator and writes them to the queue event
 * log in batches. ExecuteAsync subscribes Action, then every 10 seconds drains up to 50 buffered
 * entries into a fresh DbContext and saves them. Action and the loop share only the concurrent
 * queue, where Action enqueues and the loop dequeues. The alias maps QueueLengthChangedEvent to
 * the database entity, while the subscription uses the type of that name under Areas.Queue.Events.
 */
using System.Collections.Concurrent;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Events;
using Elberix.Connector.Service.Core.DbContext;
using Elberix.EventAggregator;
using QueueLengthChangedEvent = Elberix.Connector.Service.Core.Areas.Monitor.DBModel.QueueLengthChangedEvent;
// ReSharper disable FunctionNeverReturns

namespace Elberix.Connector.Service.Core.Areas.Monitor.Services;

public class QueueMonitorBackgroundService<TDb> : BackgroundService
    where TDb : ConnectorDbContextBase
{
    /// <summary>
    /// Pause between cycles in milliseconds, so 10 * 1000 is 10 seconds.
    /// </summary>
    private const int Delay = 10 * 1000;

    private readonly IEventAggregator eventAggregator;
    private readonly IDbContextFactory<TDb> dbContextFactory;
    private readonly IEnvironmentService environmentService;

    private ConcurrentQueue<QueueLengthChangedEvent> queue = new();

    public QueueMonitorBackgroundService(
        IEventAggregator eventAggregator,
        IDbContextFactory<TDb> dbContextFactory,
        IEnvironmentService environmentService)
    {
        this.eventAggregator = eventAggregator;
        this.dbContextFactory = dbContextFactory;
        this.environmentService = environmentService;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // Subscribe
        eventAggregator.GetEvent<Areas.Queue.Events.QueueLengthChangedEvent>()
            .Subscribe(this.Action, ThreadOption.PublisherThread);
        
        // Loop
        var upTime = environmentService.DateTimeService.UtcNow;
        while (!stoppingToken.IsCancellationRequested)
        {
            // Cancelling stoppingToken ends this wait with an exception outside the try, which
            // leaves ExecuteAsync.
            await Task.Delay(Delay, stoppingToken);
            if (queue.IsEmpty == false)
            {
                // Save when enough events are queued, or when some time has passed since the last save
                if (queue.Count >= 10 ||
                    (environmentService.DateTimeService.UtcNow - upTime).TotalSeconds >= 5)
                {
                    var events = new List<QueueLengthChangedEvent>();
                    // The exception filter lets errors through once stoppingToken is cancelled, so
                    // a shutdown during a save is not swallowed.
                    try
                    {
                        // Each cycle gets its own context from the factory, disposed when the try
                        // block ends.
                        await using var db = await this.dbContextFactory.CreateDbContextAsync(stoppingToken);
                        // Count is read once, so events enqueued during the drain wait for a later
                        // cycle. With 120 queued, 50 are saved now and the other 70 on following
                        // cycles.
                        var count = queue.Count;
                        for (var i = 0; i < count && i < 50; i++)
                        {
                            if (queue.TryDequeue(out var e))
                            {
                                events.Add(e);
                            }
                        }

                        if (events.Count > 0)
                        {
                            await db.QueueEventLog.AddRangeAsync(events, stoppingToken);
                            await db.SaveChangesAsync(stoppingToken);
                            // This marks the time of the last successful save, which the 5-second
                            // test above measures from.
                            upTime = environmentService.DateTimeService.UtcNow;
                        }
                    }
                    catch (Exception) when (!stoppingToken.IsCancellationRequested)
                    {
                        // A failed save drops this batch; the loop goes on with the next cycle.
                    }
                }
            }
        }       
    }

    /// <summary>
    /// Handles each published QueueLengthChanged by copying its queue name, lengths and correlation
    /// id into a new entity stamped with the current UTC time. It only enqueues the entity and
    /// leaves saving to the loop.
    /// </summary>
    private void Action(QueueLengthChanged obj)
    {
        queue.Enqueue(new QueueLengthChangedEvent()
        {
            At = environmentService.DateTimeService.UtcNow,
            QueueName = obj.QueueName,
            RequestQueueLength = obj.RequestQueueLength,
            ResponseQueueLength = obj.ResponseQueueLength,
            CorrelationId = obj.CorrelationId
        });
        
    }
}
