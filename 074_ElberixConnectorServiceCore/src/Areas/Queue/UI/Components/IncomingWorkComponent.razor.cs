/*
 * Renders a live chart with two series built from QueueService.Events: the queue size sampled over
 * the last five minutes, and the count of incoming requests in one-second buckets. OnInitialized
 * first fills both series going back five minutes, then starts a repeating timer. Each tick
 * removes old queue-size points, appends a new sample and any new per-second buckets, under a
 * one-slot semaphore on the renderer's dispatcher. The chart is built by hand in BuildRenderTree
 * and captured into liveChart, which ticks need before they add data. Dispose unhooks the timer,
 * cancels pending waits and releases the semaphore and chart.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Queue.UI.Model;
using Syncfusion.Blazor.Charts;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Timer = System.Timers.Timer;

namespace Elberix.Connector.Service.Core.Areas.Queue.UI.Components;

public class IncomingWorkComponent : ComponentBase, IDisposable
{
    [Parameter]
    public IQueueService QueueService { get; set; }

    [Parameter]
    public int RefreshDelay { get; set; } = 3000;

    [Inject]
    private IEnvironmentService EnvironmentService { get; set; }

    /// <summary>
    /// Holds one slot, so only one tick's update runs at a time and overlapping ticks wait their
    /// turn; cts lets Dispose end those waits.
    /// </summary>
    private readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1);
    private readonly CancellationTokenSource cts = new CancellationTokenSource();
    private System.Timers.Timer timer;

    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it stays null until the first render.
    /// </summary>
    private SfChart liveChart;

    public ObservableCollection<ChartDataPoint> DataPointsForQueueSize;
    public ObservableCollection<ChartDataPoint> DataPointsForIncomingRequests;

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
    }

    public async Task SizeChanged()
    {
        // Depends on liveChart, which is only assigned after the component has rendered once.
        await liveChart.RefreshAsync(true);
    }

    protected override void OnInitialized()
    {
        DataPointsForQueueSize = new ObservableCollection<ChartDataPoint>();
        var from = EnvironmentService.DateTimeService.UtcNow.AddMinutes(-5);

        // A zero point at the window start anchors the queue-size series five minutes back.
        DataPointsForQueueSize.Add(new ChartDataPoint
        {
            Value = 0,
            Time = from
        });

        // With the default 3000 ms, samples fall at from, from+3 s, from+6 s and so on, for as
        // long as they are earlier than the current time.
        AddQueueSizeBetweenTimestamps(from, EnvironmentService.DateTimeService.UtcNow, RefreshDelay);

        DataPointsForIncomingRequests = new ObservableCollection<ChartDataPoint>();
        AddIncomingRequestsAggregatedPerSecondBetweenTimestamps(from, EnvironmentService.DateTimeService.UtcNow);

        // Each instance of the component owns its own timer, released in Dispose.
        timer = new System.Timers.Timer(RefreshDelay);
        timer.Elapsed += AddData;
        timer.AutoReset = true;
        timer.Enabled = true;
    }

    private void AddQueueSizeBetweenTimestamps(DateTime startTime, DateTime endTime, int intervalInMs)
    {
        while (startTime < endTime)
        {
            // An event counts when it had entered by the sample time and either has not left
            // (null) or left at or after that time.
            var value = QueueService.Events.Count(re => re.Value.EnteredRequestQueue <= startTime && (re.Value.LeftRequestQueue == null || re.Value.LeftRequestQueue >= startTime));

            DataPointsForQueueSize.Add(new ChartDataPoint
            {
                Time = startTime,
                Value = value
            });

            startTime = startTime.AddMilliseconds(intervalInMs);
        }
    }

    private void AddIncomingRequestsAggregatedPerSecondBetweenTimestamps(DateTime startTime, DateTime endTime)
    {
        while (startTime < endTime)
        {
            var endtime = startTime.AddSeconds(1);
            // Both bucket bounds are inclusive.
            var value = QueueService.Events.Count(ev => ev.Value.EnteredRequestQueue >= startTime && ev.Value.EnteredRequestQueue <= endtime);

            DataPointsForIncomingRequests.Add(new ChartDataPoint
            {
                Time = startTime,
                Value = value
            });

            // The next bucket starts where this one ended, so the buckets tile the range in
            // one-second steps.
            startTime = endtime;
        }
    }

    /// <summary>
    /// Timer callback on a thread-pool thread. Because it is async void, every exception is caught
    /// inside it.
    /// </summary>
    private async void AddData(object source, ElapsedEventArgs e)
    {
        // Ticks before the first render add nothing.
        if (liveChart == null)
        {
            return;
        }

        try
        {
            // After Dispose cancels cts, this throws, and the catch below swallows it.
            await semaphoreSlim.WaitAsync(cts.Token);
            // Runs the changes on the component's synchronization context, where the chart reads
            // the same collections.
            await InvokeAsync(() =>
            {
                // The sample timestamp trails now by RefreshDelay. With 3000 ms at 12:00:10, it is
                // 12:00:07.
                var timerDelayAgo = EnvironmentService.DateTimeService.UtcNow.AddMilliseconds(-1 * RefreshDelay);

                // Drops points more than five minutes older than the new sample time, which keeps
                // the window at about five minutes.
                var outOfRange = DataPointsForQueueSize.Where(dp => (timerDelayAgo - dp.Time).TotalMinutes > 5).ToList();
                outOfRange.ForEach(to => DataPointsForQueueSize.Remove(to));

                if (DataPointsForQueueSize.Count == 0)
                {
                    // When trimming emptied the series, a point with value 1 is placed five
                    // minutes back, so the series again begins at the window edge.
                    DataPointsForQueueSize.Add(new ChartDataPoint
                    {
                        Value = 1,
                        Time = EnvironmentService.DateTimeService.UtcNow.AddMinutes(-5),
                    });
                }

                // Unlike the backfill, this does not check EnteredRequestQueue. Every event that
                // has not left, or left after the sample time, is counted.
                var value = QueueService.Events.Count(re => re.Value.LeftRequestQueue == null || re.Value.LeftRequestQueue > timerDelayAgo);

                DataPointsForQueueSize.Add(new ChartDataPoint
                {
                    Time = timerDelayAgo,
                    Value = value
                });

                // Per-second buckets are extended in the same dispatcher call, so both series
                // change together.
                AddIncomingPerSecond();
            });
        }
        catch
        {
            // ignored
        }
        finally
        {
            try
            {
                semaphoreSlim.Release();
            }
            catch (ObjectDisposedException)
            {
                // ignored due to race condition when component is disposed
            }
        }
    }

    private void AddIncomingPerSecond()
    {
        try
        {
            // Start of the new buckets. This is now when the series is empty, otherwise the latest
            // plotted time.
            var newest = EnvironmentService.DateTimeService.UtcNow;

            // The bucket after the latest plotted timestamp is the start for the next per-second
            // buckets, so seconds already plotted are not counted again.
            if (DataPointsForIncomingRequests.Any())
            {
                newest = DataPointsForIncomingRequests.Max(dp => dp.Time);
            }
            else
            {
                // An empty series gets a zero point just before now. newest stays now, so the fill
                // below starts one second in the future and adds nothing this tick.
                DataPointsForIncomingRequests.Add(new ChartDataPoint
                {
                    Value = 0,
                    Time = EnvironmentService.DateTimeService.UtcNow.AddMilliseconds(-1)
                });
            }

            // Events that entered after the latest plotted time.
            var newEvents = QueueService.Events.Where(re => re.Value.EnteredRequestQueue > newest).Select(k => k.Value).ToList();

            if (newEvents.Any())
            {
                // Compares the latest plotted time with the time of the last-added point. Only
                // when the latest is more than 1000 ms after it is a zero point at the current
                // time appended.
                var diff = newest - DataPointsForIncomingRequests.Last().Time;

                if (diff.TotalMilliseconds > 1000)
                {
                    DataPointsForIncomingRequests.Add(new ChartDataPoint
                    {
                        Time = EnvironmentService.DateTimeService.UtcNow,
                        Value = 0
                    });
                }
            }

            // Fills one-second buckets from one second after newest up to now; when that is already
            // at or after now, nothing is added.
            AddIncomingRequestsAggregatedPerSecondBetweenTimestamps(newest.AddSeconds(1), EnvironmentService.DateTimeService.UtcNow);
        }
        catch (Exception e)
        {
            // Errors are only written to the console. Points added before the failure stay in the
            // series.
            Console.WriteLine(e.Message);
        }
    }

    public void Dispose()
    {
        // Unhooking Elapsed before disposing stops new ticks from reaching AddData.
        if (timer != null)
        {
            timer.Elapsed -= AddData;
            timer.Dispose();
        }
        // Cancelling before the semaphore is disposed ends ticks still waiting on it.
        cts.Cancel();
        cts?.Dispose();
        semaphoreSlim?.Dispose();
        liveChart?.Dispose();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (QueueService == null)
        {
            // Until a queue service is supplied, only a placeholder is shown and no chart
            // reference is captured.
            builder.AddMarkupContent(0, "<em>loading...</em>");
            return;
        }

        builder.OpenComponent<SfChart>(1);
        builder.AddAttribute(2, "Title", "Incoming queue");
        builder.AddAttribute(3, "Width", "100%");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderChartContent);
        // Provides liveChart to AddData and SizeChanged.
        builder.AddComponentReferenceCapture(5, value => liveChart = (SfChart)value);
        builder.CloseComponent();
    }

    private void RenderChartContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ChartPrimaryXAxis>(0);
        builder.AddAttribute(1, "ValueType", Syncfusion.Blazor.Charts.ValueType.DateTime);
        builder.AddAttribute(2, "LabelFormat", "HH:mm:ss");
        builder.AddAttribute(3, "Title", "Time (UTC)");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(gridLines =>
        {
            gridLines.OpenComponent<ChartAxisMajorGridLines>(0);
            gridLines.AddAttribute(1, "Width", 0d);
            gridLines.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<ChartArea>(5);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(area =>
        {
            area.OpenComponent<ChartAreaBorder>(0);
            area.AddAttribute(1, "Width", 0d);
            area.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<ChartPrimaryYAxis>(7);
        builder.AddAttribute(8, "Minimum", 0);
        // The Y axis scales with the configured queue limit. For example, MaxQueueLength 50 gives
        // gridlines every 5 and a maximum of 51. The per-second series shares this axis.
        builder.AddAttribute(9, "Interval", QueueService.RuntimeSettings.MaxQueueLength * 0.1);
        builder.AddAttribute(10, "Maximum", QueueService.RuntimeSettings.MaxQueueLength + 1);
        builder.AddAttribute(11, "LabelFormat", "{value}");
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(axisLine =>
        {
            axisLine.OpenComponent<ChartAxisLineStyle>(0);
            axisLine.AddAttribute(1, "Width", 0d);
            axisLine.AddAttribute(2, "Color", "transparent");
            axisLine.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<ChartSeriesCollection>(13);
        builder.AddAttribute(14, "ChildContent", (RenderFragment)(series =>
        {
            // Base sequences 0 and 10 keep the two series' frames apart, since each series uses
            // its base through base+6.
            RenderSeries(series, 0, ChartSeriesType.Area, DataPointsForQueueSize);
            RenderSeries(series, 10, ChartSeriesType.Line, DataPointsForIncomingRequests);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Adds one chart series bound to ChartDataPoint.Time on the X axis and Value on the Y axis,
    /// with animation turned off.
    /// </summary>
    private static void RenderSeries(RenderTreeBuilder builder, int sequence, ChartSeriesType type, ObservableCollection<ChartDataPoint> dataSource)
    {
        builder.OpenComponent<ChartSeries>(sequence);
        builder.AddAttribute(sequence + 1, "Type", type);
        builder.AddAttribute(sequence + 2, "Width", 2d);
        builder.AddAttribute(sequence + 3, "DataSource", dataSource);
        builder.AddAttribute(sequence + 4, "XName", "Time");
        builder.AddAttribute(sequence + 5, "YName", "Value");
        builder.AddAttribute(sequence + 6, "ChildContent", (RenderFragment)(animation =>
        {
            animation.OpenComponent<ChartSeriesAnimation>(0);
            animation.AddAttribute(1, "Enable", false);
            animation.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
