/*
 * Blazor panel that shows one worker's status, its finished job count and its min, max and average
 * job durations. It reads the worker when parameters are set, then refreshes from
 * WorkerStatusChangedEvent payloads for that worker. On each status change it recomputes the
 * figures from the worker's Jobs list.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Elberix.Connector.Service.Core.Areas.Runtime.Events;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Runtime.UI.Components;

public class WorkerComponent : ComponentBase, IDisposable
{
    private readonly CancellationTokenSource cts = new();
    /// <summary>
    /// Preformatted strings that BuildRenderTree shows; a null value renders as empty.
    /// </summary>
    private string status;
    private string avg;
    private string min;
    private string max;
    private string avg95;

    [Parameter]
    public IWorker Worker { get; set; }

    [Inject]
    private IEventAggregator EventAggregator { get; set; }

    SubscriptionToken token;

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        // Filtered to this worker by Id through WorkerBase equality. The call runs on every
        // parameter change, so the previous subscription is disposed before it is replaced.
        this.token?.Dispose();
        this.token = this.EventAggregator.GetEvent<WorkerStatusChangedEvent>()
            .Subscribe(this.OnChangedStatus, ThreadOption.UIThread, false, payload => payload.Worker.Equals(this.Worker));
        this.status = this.Worker.Status;
        this.UpdateStats();
    }

    /// <summary>
    /// Called for each status change of this worker; it takes the status from the payload rather
    /// than reading the worker again.
    /// </summary>
    private void OnChangedStatus(WorkStatusChangedPayload workStatusChangedPayload)
    {
        this.status = workStatusChangedPayload.Status;
        this.UpdateStats();
    }

    private void UpdateStats()
    {
        // Any exception while reading Jobs or computing the figures is swallowed, and the previous
        // values stay on screen.
        try
        {
            // Only finished jobs count. Average, Max and Min over nullable values ignore nulls and
            // return null for an empty list, so the fields become null before any job finishes.
            var list = this.Worker.Jobs.Where(j => j is { StillRunning: false }).Select(j => j.Duration).ToList();
            this.avg = list.Average()?.ToString("N3");
            this.max = list.Max()?.ToString("N3");
            this.min = list.Min()?.ToString("N3");
            // Drops the lowest and highest 5 % before averaging. With 40 durations, countToSkip is
            // 2 and the middle 36 are averaged; below 20 durations it is 0 and avg95 keeps its
            // previous value.
            var countToSkip = (int)(list.Count * 0.05);
            if (countToSkip > 0)
            {
                list.Sort();
                this.avg95 = list.Skip(countToSkip).SkipLast(countToSkip).Average()?.ToString("N3");
            }

            // InvokeAsync runs the re-render on the component's dispatcher, because this method is
            // also reached from event callbacks.
            this.InvokeAsync(this.StateHasChanged);
        }
        catch
        {
            // ignored
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (this.Worker == null)
            return;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "container p-2");
        builder.OpenElement(2, "h4");
        builder.AddContent(3, this.status);
        builder.CloseElement();
        builder.OpenElement(4, "h5");
        builder.AddContent(5, "Jobs done: ");
        builder.AddContent(6, this.Worker.FinishedJobCount);
        builder.CloseElement();
        builder.OpenElement(7, "table");
        builder.AddAttribute(8, "class", "table table-sm table-striped table-hover");
        builder.AddMarkupContent(9, "<thead><tr><th>Time</th><th>ms</th></tr></thead>");
        builder.OpenElement(10, "tbody");

        builder.OpenElement(11, "tr");
        builder.AddMarkupContent(12, "<td>Min</td>");
        builder.OpenElement(13, "td");
        builder.AddContent(14, this.min);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(15, "tr");
        builder.AddMarkupContent(16, "<td>Max</td>");
        builder.OpenElement(17, "td");
        builder.AddContent(18, this.max);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(19, "tr");
        builder.AddMarkupContent(20, "<td>Avg</td>");
        builder.OpenElement(21, "td");
        builder.AddContent(22, this.avg);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <inheritdoc />
    public void Dispose()
    {
        // Removes the subscription from the event before disposing its token, so the callback no
        // longer reaches this component.
        this.EventAggregator.GetEvent<WorkerStatusChangedEvent>().Unsubscribe(this.token);
        this.cts?.Dispose();
        this.token.Dispose();
    }
}
