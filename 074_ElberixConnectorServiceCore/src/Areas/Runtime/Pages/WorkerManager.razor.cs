/*
 * Backs the Blazor page for one worker manager, which the management service finds by the
 * ManagerName route value. Each parameter change moves the StatusChanged subscription to the newly
 * found manager and reloads its error list, and every status event re-renders the page. Start and
 * Stop call the manager directly and notify the user; Stop runs only after confirmation. A valid
 * form submit saves the manager's ScalingSettings through the repository, and Dispose detaches the
 * handler and cancels any save still running.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Radzen;
using Radzen.Blazor;

namespace Elberix.Connector.Service.Core.Areas.Runtime.Pages;

[Route("/areas/runtime/workermanager/{ManagerName}")]
public partial class WorkerManager : ComponentBase, IDisposable
{
    private IWorkerManager workerManager;

    [Inject]
    DialogService DialogService { get; set; }

    [Inject]
    NotificationService NotificationService { get; set; }

    [Parameter]
    public string ManagerName { get; set; }

    [Inject]
    private Management.IManagementService ManagementService { get; set; }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        // When navigating between managers the component is reused, so this runs again and the
        // handler is first removed from the previous manager.
        if (workerManager != null) workerManager.StatusChanged -= WorkerManagerOnStatusChanged;
        workerManager = ManagementService.GetServiceByName(ManagerName);

        workerManager.StatusChanged += WorkerManagerOnStatusChanged;
        // Errors are read only here, so they refresh when parameters change, not on status events.
        errors = workerManager.GetWorkerErrors();
    }

    private void WorkerManagerOnStatusChanged(object? sender, EventArgs e)
    {
        // The event may fire off the renderer's thread, so the re-render is queued through
        // InvokeAsync rather than called directly.
        InvokeAsync(StateHasChanged);
    }

    void Start()
    {
        workerManager.Start();
        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Success, Summary = "Worker service started", Duration = 3000 });
        StateHasChanged();
    }

    async Task Stop()
    {
        // Confirm yields a nullable bool; anything but true, including null, cancels the stop.
        if(await DialogService.Confirm($"Are you sure you want to stop worker service '{workerManager.Name}'?","Confirm") != true) return;

        workerManager.Stop(WorkerManagerStatus.ManuallyStopped);
        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Warning, Summary = "Worker service stopped", Duration = 3000 });
        StateHasChanged();
    }


    private CancellationTokenSource cts = new();

    [Inject]
    private IScalingSettingsRepository ScalingSettingsRepository { get; set; }

    async Task HandleValidSubmit()
    {
        await ScalingSettingsRepository.UpdateMonitoringSettingsAsync(workerManager.ScalingSettings, cts.Token);
        NotificationService.Notify(new NotificationMessage { Severity = NotificationSeverity.Info, Summary = "Worker service updated", Duration = 3000 });
    }



    List<WorkerError> errors = new();


    public void Dispose()
    {

        workerManager.StatusChanged -= WorkerManagerOnStatusChanged;
        cts.Cancel();
        cts.Dispose();
    }
}
