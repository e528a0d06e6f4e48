/*
 * Drives a live queue-length chart page. When parameters are first set, it gives each managed
 * queue service a visible entry and a pair of sample lists. A timer then polls request and
 * response lengths every five seconds, and published length-change events add extra samples
 * between polls. The timer callback, the event handler and the per-queue axis maximum all touch
 * the lists only while holding one shared semaphore. Each change ends with a re-render request
 * through InvokeAsync, and Dispose unsubscribes, cancels pending waits and stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Elberix.Connector.Service.Core.Areas.Management;
using Elberix.Connector.Service.Core.Areas.Queue.Events;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.EventAggregator;
using DialogService = Radzen.DialogService;

namespace Elberix.Connector.Service.Core.Areas.Queue.UI.Pages;

public sealed partial class QueueStatus : ComponentBase, IDisposable
{
    /// <summary>
    /// Created on the first parameter set with a 5000 ms period and a zero due time, so the first sample
    /// is taken at once.
    /// </summary>
    private Timer timer;

    [Inject]
    IQueueServiceManager ServiceManager
    {
        get;
        set;
    }

    [Inject]
    IEventAggregator EventAggregator
    {
        get;
        set;
    }

    [Inject]
    DialogService DialogService
    {
        get;
        set;
    }

    private sealed class DataItem
    {
        public DateTime Date
        {
            get;
            set;
        }

        public int Value
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Pool of colour names handed out in order; it is refilled only when empty.
    /// </summary>
    private readonly Queue<string> colors = new();
    private Dictionary<string, string> queueColors = new();

    /// <summary>
    /// Returns the colour already tied to a queue, or else takes the next one from the pool,
    /// refilling it with Red then Blue when empty. Names therefore alternate: queues A, B and C get
    /// Red, Blue and Red.
    /// </summary>
    private string GetNextColor(string queueName)
    {
        if (queueColors.ContainsKey(queueName))
        {
            return queueColors[queueName];
        }

        if (colors.Count == 0)
        {
            colors.Enqueue("Red");
            colors.Enqueue("Blue");
        }

        var column = colors.Dequeue();
        queueColors.Add(queueName, column);

        return column;
    }

    protected override Task OnParametersSetAsync()
    {
        base.OnParametersSetAsync();

        // Setup runs once per component; later parameter sets return as soon as the timer exists.
        if (timer is not null)
        {
            return Task.CompletedTask;
        }

        foreach (var queueService in ServiceManager.QueueServices)
        {
            services.Add(new QueueWithVisibility { QueueService = queueService, Show = true });
        }

        foreach (var queueService in ServiceManager.QueueServices)
        {
            // Every QueueItems shares the one page semaphore. Queue names must be distinct, since
            // Dictionary.Add throws on a repeated key.
            dataItems.Add(queueService.Name, new(updateSemaphoreSlim));
        }

        timer = new(
            async _ =>
            {
                var now = DateTime.Now;
                
                if (services is not null)
                {
                    foreach (var queueService in services)
                    {
                        var queueItems = dataItems[queueService.QueueService.Name];
                        // Lengths are read before the semaphore is taken, so a slow queue call
                        // does not hold up the other writer.
                        var requestQueueLengthNow = queueService.QueueService.GetRequestQueueLength();
                        var responseQueueLengthNow = queueService.QueueService.GetResponseQueueLength();

                        // Waiting on cts.Token lets Dispose stop a pending wait; the lists
                        // themselves are changed only while holding the semaphore.
                        try
                        {
                            await updateSemaphoreSlim.WaitAsync(cts.Token);
                        }
                        catch (Exception e) when (e is OperationCanceledException or ObjectDisposedException)
                        {
                            // Cancellation or a disposed token source ends the whole tick, which
                            // also skips the re-render.
                            return;
                        }
                        try
                        {
                            queueItems.RequestQueue.Add(new DataItem() { Date = now, Value = requestQueueLengthNow });
                            queueItems.ResponseQueue.Add(new DataItem() { Date = now, Value = responseQueueLengthNow });

                            // Keeps a five-minute window. The cutoff is computed at prune time, so
                            // a sample stamped at time t is dropped on the first tick after t plus
                            // five minutes.
                            queueItems.RequestQueue.RemoveAll(dt => dt.Date < DateTime.Now.Subtract(TimeSpan.FromMinutes(5)));
                            queueItems.ResponseQueue.RemoveAll(dt => dt.Date < DateTime.Now.Subtract(TimeSpan.FromMinutes(5)));

                            dataItems[queueService.QueueService.Name].RequestQueue = queueItems.RequestQueue;
                            dataItems[queueService.QueueService.Name].ResponseQueue = queueItems.ResponseQueue;
                        }
                        finally
                        {
                            updateSemaphoreSlim.Release();
                        }

                    }
                }

                // The callback runs on a thread-pool thread, so the re-render is sent to the
                // component's dispatcher.
                await InvokeAsync(StateHasChanged);
            },
            null,
            0,
            5000);

        // Subscribed only once, inside the one-time setup, and matched by Unsubscribe in Dispose.
        EventAggregator.GetEvent<QueueLengthChangedEvent>().Subscribe(ServiceOnQueueLengthChanged, ThreadOption.UIThread);

        return Task.CompletedTask;

    }

    /// <summary>
    /// Adds one sample to each list of the named queue without pruning; old entries fall away on
    /// the next timer tick. An unknown queue name throws KeyNotFoundException from the dictionary
    /// indexer.
    /// </summary>
    private void ServiceOnQueueLengthChanged(QueueLengthChanged changed)
    {
        // A blocking wait with no token, unlike the timer's cancellable WaitAsync.
        updateSemaphoreSlim.Wait();
        try
        {
            var item = dataItems[changed.QueueName];
            item.RequestQueue.Add(new DataItem()
            {
                Date = DateTime.Now,
                Value = changed.RequestQueueLength
            });
            item.ResponseQueue.Add(new DataItem()
            {
                Date = DateTime.Now,
                Value = changed.ResponseQueueLength

            });
            dataItems[changed.QueueName] = item;
        }
        finally
        {
            updateSemaphoreSlim.Release();
        }

        InvokeAsync(StateHasChanged);
    }

    private readonly CancellationTokenSource cts = new();
    /// <summary>
    /// One semaphore with a count of 1 covers all queues, so only one writer or reader touches any
    /// list at a time.
    /// </summary>
    private SemaphoreSlim updateSemaphoreSlim = new(1);
    private readonly Dictionary<string, QueueItems> dataItems = new Dictionary<string, QueueItems>();

    /// <summary>
    /// Cancels before disposing the timer, so a tick blocked in WaitAsync wakes and returns; the
    /// token source is disposed last.
    /// </summary>
    public void Dispose()
    {
        // Do not forget to remove event subscription since service will be destroyed only when application terminated
        EventAggregator.GetEvent<QueueLengthChangedEvent>().Unsubscribe(ServiceOnQueueLengthChanged);
        cts.Cancel();
        timer.Dispose();
        cts.Dispose();
    }

    /// <summary>
    /// Show is set to true for every entry created in setup, overriding the false default.
    /// </summary>
    private sealed class QueueWithVisibility
    {
        public IQueueService QueueService
        {
            get;
            set;
        }

        public bool Show
        {
            get;
            set;
        } = false;
    }

    private List<QueueWithVisibility> services = new();

    private sealed class QueueItems
    {
        public List<DataItem> RequestQueue
        {
            get;
            set;
        } = new();
        public List<DataItem> ResponseQueue
        {
            get;
            set;
        } = new();

        /// <summary>
        /// The page-wide semaphore, also held by the timer and the event handler while they change
        /// the lists.
        /// </summary>
        private readonly SemaphoreSlim semaphoreSlim;

        public QueueItems(SemaphoreSlim semaphoreSlim)
        {
            this.semaphoreSlim = semaphoreSlim;
        }

        /// <summary>
        /// Not reentrant: reading this while already holding the shared semaphore would block
        /// forever.
        /// </summary>
        public int YAxisMax
        {
            get
            {
                semaphoreSlim.Wait();
                try
                {
                    // The result is at least 10. With a request peak of 4 and a response peak of 7
                    // it gives 10; with a response peak of 15 it gives 15. Both lists need a
                    // sample, since Max on an empty sequence throws.
                    return Math.Max(10, Math.Max(ResponseQueue.Max(rq => rq.Value), RequestQueue.Max(rq => rq.Value)));
                }
                finally
                {
                    semaphoreSlim.Release();
                }
            }
        }
    }

    /// <summary>
    /// The dictionary key must match a parameter name on the dialog component, which receives the
    /// queue name.
    /// </summary>
    private void ShowQueueMonitoringSettingsDialog(string queueName)
    {
        DialogService.Open<QueueMonitoringSettingsDialog>($"Monitoring settings for {queueName}",
            new Dictionary<string, object>
            {
                {"QueueName", queueName}
            },
            new() {Width = "500px", Height = "430px"});
    }

    /// <summary>
    /// Passes the service object itself, so the dialog works on the same instance the chart polls.
    /// </summary>
    private void ShowQueueRuntimeSettingsDialog(IQueueService queueService)
    {
        DialogService.Open<QueueRuntimeSettingsDialog>($"Runtime settings for {queueService.Name}",
            new Dictionary<string, object>
            {
                {"QueueService", queueService}
            },
            new() { Width = "500px", Height = "320px" });
    }
}
