/*
 * Draws two live charts for the response queue: how many events are sitting in it over time, and
 * how many responses enter it in each one-second bucket. OnInitialized backfills the last five
 * minutes from QueueService.Events, then starts a repeating timer. Every RefreshDelay milliseconds
 * the timer calls AddData, which trims old points, appends a new queue-size sample and extends the
 * per-second series from its latest point. Dispose stops the timer, cancels pending waits and
 * disposes the shared objects.
 */
using Microsoft.AspNetCore.Components;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Queue.UI.Model;
using Syncfusion.Blazor.Charts;
using System.Collections.ObjectModel;
using System.Timers;

namespace Elberix.Connector.Service.Core.Areas.Queue.UI.Components;

public partial class OutgoingWorkComponent : ComponentBase, IDisposable
{
    [Inject]
    IEnvironmentService EnvironmentService { get; set; }

    [Parameter]
    public int RefreshDelay { get; set; } = 3000;
    [Parameter]
    public IQueueService QueueService { get; set; }


    System.Timers.Timer timer;
    SfChart liveChart;
    public ObservableCollection<ChartDataPoint> DataPointsForQueueSize;
    public ObservableCollection<ChartDataPoint> DataPointsForIncomingResponses;
    /// <summary>
    /// A count of one lets only one AddData tick update the collections at a time, so overlapping
    /// ticks wait instead of changing them together.
    /// </summary>
    SemaphoreSlim semaphoreSlim = new(1);
    /// <summary>
    /// Cancelled in Dispose so that a tick still waiting on the semaphore stops waiting.
    /// </summary>
    private CancellationTokenSource cts = new();
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        await InvokeAsync(StateHasChanged);
    }

    public async Task SizeChanged()
    {
        await liveChart.RefreshAsync(true);
    }

    protected override void OnInitialized()
    {
        // Queue Size
        DataPointsForQueueSize = [];
        // The start is five minutes back, matching the window that AddData keeps.
        var startTime = EnvironmentService.DateTimeService.UtcNow.AddMinutes(-5);
        DataPointsForQueueSize.Add(
            new ChartDataPoint
            {
                Value = 0,
                Time = startTime
            }
        );
        // Samples are taken RefreshDelay apart; with 3000 ms, five minutes gives 100 samples after
        // the seeded zero point.
        AddQueueSizeBetweenTimestamps(startTime, EnvironmentService.DateTimeService.UtcNow, RefreshDelay);

        // Incoming Queue
        DataPointsForIncomingResponses = [];
        AddIncomingResponsesAggregatedPerSecondBetweenTimestamps(startTime, EnvironmentService.DateTimeService.UtcNow);

        // Timer
        timer = new(RefreshDelay);
        timer.Elapsed += AddData;
        timer.AutoReset = true;
        timer.Enabled = true;
    }

    private void AddQueueSizeBetweenTimestamps(DateTime startTime, DateTime endTime, int intervalInMs)
    {
        // A sample counts events that entered the response queue at or before its time and had not
        // left before it. An event with a null EnteredResponseQueue compares false and is not
        // counted.
        while (startTime < endTime)
        {
            var currentQueueSize = QueueService.Events.Count(
                re =>
                {
                    if (re.Value.EnteredResponseQueue <= startTime)
                    {
                        if (re.Value.LeftResponseQueue == null)
                        {
                            return true;
                        }
                        // The boundary is inclusive, so an event leaving exactly at the sample
                        // time still counts.
                        if (re.Value.LeftResponseQueue >= startTime)
                        {
                            return true;
                        }
                        return false;
                    }
                    return false;
                }
            );
            DataPointsForQueueSize.Add(new ChartDataPoint { Time = startTime, Value = currentQueueSize });
            startTime = startTime.AddMilliseconds(intervalInMs);
        }
    }

    private void AddIncomingResponsesAggregatedPerSecondBetweenTimestamps(DateTime startTime, DateTime endTime)
    {
        while (startTime < endTime)
        {
            // Each bucket runs from startTime to one second later, with both ends inclusive.
            var delta = startTime.AddSeconds(1);
            var currentIncoming = QueueService.Events.Count(
                    ev =>
                        ev.Value.EnteredResponseQueue >= startTime
                        && ev.Value.EnteredResponseQueue <= delta
                );
            DataPointsForIncomingResponses.Add(
                new ChartDataPoint
                {
                    Time = startTime,
                    Value = currentIncoming
                }
            );
            // The loop stops once a bucket start reaches endTime, so the last bucket can reach
            // past endTime.
            startTime = delta;
        }
    }

    private async void AddData(Object source, ElapsedEventArgs e)
    {
        // Until the chart reference is set, ticks do nothing.
        if (liveChart is null) return;
        try
        {
            try
            {
                await semaphoreSlim.WaitAsync(cts.Token);

                // System.Timers raises Elapsed off the render thread, so the collections are
                // changed through InvokeAsync.
                await InvokeAsync(() =>
                {
                    // The new sample is stamped one refresh interval in the past.
                    var timerDelayAgo = EnvironmentService.DateTimeService.UtcNow.AddMilliseconds(-1 * RefreshDelay);
                    // Points more than five minutes older than that stamp are dropped, keeping a
                    // rolling five-minute window.
                    var oldData = DataPointsForQueueSize.Where(dp => (timerDelayAgo - dp.Time).TotalMinutes > 5).ToList();
                    oldData.ForEach(to => DataPointsForQueueSize.Remove(to));

                    if (DataPointsForQueueSize.Count == 0)
                    {
                        DataPointsForQueueSize.Add(
                        new ChartDataPoint
                        {
                            Value = 1,
                            Time = EnvironmentService.DateTimeService.UtcNow.AddMinutes(-5)
                        });
                    }
                    // This counts any event that has entered the response queue at any time and
                    // either has not left or left after the sample time.
                    var currentQueueSize = QueueService.Events.Count(
                        re =>
                            re.Value.EnteredResponseQueue != null
                            && (re.Value.LeftResponseQueue == null
                            || re.Value.LeftResponseQueue > timerDelayAgo));
                    DataPointsForQueueSize.Add(new ChartDataPoint { Time = timerDelayAgo, Value = currentQueueSize });

                    AddIncomingPerSecond();
                });
            }
            catch
            {
            }
        }
        finally
        {
            try
            {
                if (semaphoreSlim is not null)
                {
                    // Dispose may already have disposed the semaphore, which is why
                    // ObjectDisposedException is caught here.
                    semaphoreSlim.Release();
                }
            }
            catch (ObjectDisposedException) { }
        }
    }

    private void AddIncomingPerSecond()
    {
        try
        {
            var newest = EnvironmentService.DateTimeService.UtcNow;
            // When points exist, buckets resume from the latest plotted time.
            if (DataPointsForIncomingResponses.Any())
            {
                // Later buckets start one second after the latest point already plotted.
                newest = DataPointsForIncomingResponses.Where(dp => dp != null).Select(dp => dp.Time).Max();
            }
            else
            {
                // Seeding a point just before now means the series is never empty when Last() is
                // read below.
                DataPointsForIncomingResponses.Add(
                new ChartDataPoint
                {
                    Value = 0,
                    Time = EnvironmentService.DateTimeService.UtcNow.AddMilliseconds(-1)
                });
            }
            var responses = QueueService.Events
                .Where(re => re.Value.EnteredResponseQueue > newest).Select(k => k.Value)
                .ToList();
            if (responses.Any())
            {
                // If new responses exist and the last point in the collection is over a second
                // older than newest, a zero point stamped now is added.
                if ((newest - DataPointsForIncomingResponses.Last().Time).TotalMilliseconds > 1000)
                {
                    DataPointsForIncomingResponses.Add(
                    new ChartDataPoint
                    {
                        Time = EnvironmentService.DateTimeService.UtcNow,
                        Value = 0
                    });
                }
            }
            // Buckets start one second after newest. With newest at 10:00:00 and now at
            // 10:00:03.5, buckets begin at 10:00:01, 10:00:02 and 10:00:03.
            AddIncomingResponsesAggregatedPerSecondBetweenTimestamps(newest.AddSeconds(1), EnvironmentService.DateTimeService.UtcNow);
        }
        catch (Exception ex)
        {
            // Errors are only written to the console, and the rest of the tick still runs.
            Console.WriteLine(ex.Message);
        }
    }

    public void Dispose()
    {
        this.timer?.Stop();
        this.timer?.Dispose();
        // Cancelling comes before disposal so that a tick blocked in WaitAsync is released rather
        // than left waiting.
        this.cts.Cancel();

        this.cts?.Dispose();
        this.semaphoreSlim?.Dispose();
        this.liveChart?.Dispose();
    }
}
