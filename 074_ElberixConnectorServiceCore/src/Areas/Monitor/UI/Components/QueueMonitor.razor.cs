/*
 * Renders a Syncfusion dashboard for one worker manager, with two fixed panels for incoming and
 * outgoing queue work and a grid of one-cell tiles, one per worker, below them. The component
 * subscribes to running-worker change events filtered to its manager's name. On each event it
 * re-snapshots the worker list and asks the captured dashboard to refresh. Each parameter set and
 * Dispose unsubscribe first, so repeated parameter changes do not stack handlers. Resize-stop
 * events are routed by panel Id to the queue component references captured while rendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Queue.UI.Components;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Runtime.UI.Components;
using Elberix.EventAggregator;
using Syncfusion.Blazor.Layouts;
using System;
using System.Linq;
using System.Threading.Tasks;
using Elberix.Connector.Service.Core.Areas.Runtime.Events;

namespace Elberix.Connector.Service.Core.Areas.Monitor.UI.Components;

public class QueueMonitor<TWorkerManager, TQueueService> : ComponentBase, IDisposable
    where TWorkerManager : IWorkerManager
    where TQueueService : IQueueService
{
    private IncomingWorkComponent incomingWorkComponent;
    private OutgoingWorkComponent outgoingWorkComponent;
    /// <summary>
    /// A snapshot copy of WorkerManager.Workers, so the render loop walks a stable array; it is
    /// replaced whole rather than mutated.
    /// </summary>
    private IWorker[] InternalListOfWorkers { get; set; }

    [Parameter] public TWorkerManager WorkerManager { get; set; }
    [Parameter] public TQueueService QueueService { get; set; }

    [Inject] private IEventAggregator EventAggregator { get; set; }

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // This runs before the null check, so a manager that becomes null leaves no live
        // subscription behind.
        EventAggregator.GetEvent<RunningWorkersChangedEvent>().Unsubscribe(RunningWorkersChanged);
        if (WorkerManager == null)
        {
            return;
        }

        InternalListOfWorkers = WorkerManager.Workers.ToArray();

        // The filter reads WorkerManager.Name when each event arrives, so only events for the
        // current manager reach the handler; ThreadOption.UIThread requests delivery on the UI
        // thread.
        EventAggregator.GetEvent<RunningWorkersChangedEvent>()
            .Subscribe(RunningWorkersChanged, ThreadOption.UIThread, false,
                payload => payload.WorkerManagerName == WorkerManager.Name);
    }

    /// <summary>
    /// An async void event handler that swaps in a new worker snapshot and refreshes the layout; it
    /// does not call StateHasChanged itself.
    /// </summary>
    private async void RunningWorkersChanged(RunningWorkersChangedPayload payload)
    {
        InternalListOfWorkers = WorkerManager.Workers.ToArray();
        
        // dashboardObject stays null until a render with a non-null WorkerManager has captured it,
        // so events arriving earlier only update the snapshot.
        if (dashboardObject != null)
        {
            await dashboardObject.RefreshAsync();
        }
    }

    public void Dispose()
    {
        EventAggregator.GetEvent<RunningWorkersChangedEvent>().Unsubscribe(RunningWorkersChanged);
    }

    /// <summary>
    /// Spacing is passed as CellSpacing and Ratio 1 as CellAspectRatio; numColumns sets the layout
    /// width and also the wrap point of the worker tiles below.
    /// </summary>
    private double[] Spacing = new double[] { 15, 15 };
    private double Ratio = 1;
    private int numColumns = 8;
    private SfDashboardLayout dashboardObject;

    /// <summary>
    /// The Ids compared here are the ones given to the two queue panels in BuildRenderTree; worker
    /// tiles have no Id and fall through.
    /// </summary>
    private async Task OnResized(ResizeArgs obj)
    {
        if (obj.Id == "incomingQueue")
        {
            await incomingWorkComponent.SizeChanged();
        }
        else if (obj.Id == "outgoingQueue")
        {
            await outgoingWorkComponent.SizeChanged();
        }
    }

    /// <summary>
    /// Built by hand with fixed sequence numbers per call site, so every worker tile reuses 36–43
    /// and the diff relies on SetKey to match tiles by worker identity instead of position.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (WorkerManager == null)
        {
            builder.AddMarkupContent(0, "<em>loading...</em>");
            return;
        }

        builder.OpenElement(1, "div");
        builder.AddAttribute(2, "class", "control-section");
        builder.OpenComponent<SfDashboardLayout>(3);
        builder.AddComponentParameter(4, "Columns", numColumns);
        builder.AddComponentParameter(5, "CellSpacing", Spacing);
        builder.AddComponentParameter(6, "CellAspectRatio", Ratio);
        builder.AddComponentParameter(7, "AllowResizing", true);
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(layoutBuilder =>
        {
            layoutBuilder.OpenComponent<DashboardLayoutPanels>(9);
            layoutBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(panelsBuilder =>
            {
                panelsBuilder.OpenComponent<DashboardLayoutEvents>(11);
                panelsBuilder.AddComponentParameter(12, "OnResizeStop",
                    EventCallback.Factory.Create<ResizeArgs>(this, OnResized));
                panelsBuilder.CloseComponent();

                panelsBuilder.OpenComponent<DashboardLayoutPanel>(14);
                // The incoming panel covers columns 0–3 and rows 0–1 (SizeX 4, SizeY 2).
                panelsBuilder.AddComponentParameter(15, "Column", 0);
                panelsBuilder.AddComponentParameter(16, "Row", 0);
                panelsBuilder.AddComponentParameter(17, "SizeX", 4);
                panelsBuilder.AddComponentParameter(18, "SizeY", 2);
                panelsBuilder.AddComponentParameter(19, "Id", "incomingQueue");
                panelsBuilder.AddAttribute(20, "ContentTemplate", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<IncomingWorkComponent>(21);
                    contentBuilder.AddComponentParameter(22, "QueueService", QueueService);
                    contentBuilder.AddComponentReferenceCapture(23,
                        value => incomingWorkComponent = (IncomingWorkComponent)value);
                    contentBuilder.CloseComponent();
                }));
                panelsBuilder.CloseComponent();

                panelsBuilder.OpenComponent<DashboardLayoutPanel>(25);
                // The outgoing panel starts at column 5, leaving column 4 empty between the two
                // queue panels.
                panelsBuilder.AddComponentParameter(26, "Column", 5);
                panelsBuilder.AddComponentParameter(27, "Row", 0);
                panelsBuilder.AddComponentParameter(28, "SizeX", 4);
                panelsBuilder.AddComponentParameter(29, "SizeY", 2);
                panelsBuilder.AddComponentParameter(30, "Id", "outgoingQueue");
                panelsBuilder.AddAttribute(31, "ContentTemplate", (RenderFragment)(contentBuilder =>
                {
                    contentBuilder.OpenComponent<OutgoingWorkComponent>(32);
                    contentBuilder.AddComponentParameter(33, "QueueService", QueueService);
                    contentBuilder.AddComponentParameter(34, "RefreshDelay", 5000);
                    contentBuilder.AddComponentReferenceCapture(35,
                        value => outgoingWorkComponent = (OutgoingWorkComponent)value);
                    contentBuilder.CloseComponent();
                }));
                panelsBuilder.CloseComponent();

                // Worker tiles start at row 3, so row 2 stays empty below the two-row queue
                // panels.
                for (int i = 0; i < InternalListOfWorkers.Length; i++)
                {
                    var worker = InternalListOfWorkers[i];
                    // Tiles wrap every numColumns: worker index 10 gives column 10 % 8 = 2 and row
                    // 3 + 10 / 8 = 4.
                    int column = i % numColumns;
                    int row = 3 + i / numColumns;

                    panelsBuilder.OpenComponent<DashboardLayoutPanel>(36);
                    panelsBuilder.AddComponentParameter(37, "Column", column);
                    panelsBuilder.AddComponentParameter(38, "Row", row);
                    panelsBuilder.AddComponentParameter(39, "SizeX", 1);
                    panelsBuilder.AddComponentParameter(40, "SizeY", 1);
                    panelsBuilder.AddAttribute(41, "ContentTemplate", (RenderFragment)(contentBuilder =>
                    {
                        contentBuilder.OpenComponent<WorkerComponent>(42);
                        contentBuilder.AddComponentParameter(43, "Worker", worker);
                        // Keying on worker.Id keeps each WorkerComponent instance tied to its
                        // worker when the snapshot order or count changes.
                        contentBuilder.SetKey(worker.Id);
                        contentBuilder.CloseComponent();
                    }));
                    panelsBuilder.CloseComponent();
                }
            }));
            layoutBuilder.CloseComponent();
        }));
        // This reference is what RunningWorkersChanged uses to call RefreshAsync.
        builder.AddComponentReferenceCapture(44, value => dashboardObject = (SfDashboardLayout)value);
        builder.CloseComponent();
        builder.CloseElement();
    }
}
