/*
 * Backs a Blazor view that lists all worker managers. It takes the list from the management
 * service and reads it again whenever a RunningWorkersChangedEvent arrives, then re-renders
 * through InvokeAsync. Dispose removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Components;
using Elberix.Connector.Service.Core.Areas.Runtime.Events;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Runtime.Pages;

public partial class WorkerStatus : ComponentBase, IDisposable
{
    [Inject] private Management.IManagementService ManagementService { get; set; }
    [Inject] private IEventAggregator EventAggregator { get; set; }
    List<IWorkerManager> allWorkerManagers;
    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        allWorkerManagers = ManagementService.AllServices;
        EventAggregator.GetEvent<RunningWorkersChangedEvent>().Subscribe(NumRunningWorkersChanged, ThreadOption.UIThread);
    }

    private void NumRunningWorkersChanged(RunningWorkersChangedPayload obj)
    {
        // The payload is not used; the whole list is fetched again so every row reflects the
        // change.
        allWorkerManagers  = ManagementService.AllServices;
        InvokeAsync(StateHasChanged);
    }

    public void Dispose()
    {
        EventAggregator.GetEvent<RunningWorkersChangedEvent>().Unsubscribe(NumRunningWorkersChanged);
     }

    /// <summary>
    /// Maps a manager status to an alert CSS class: Running gets none and Migration gets a warning.
    /// Any other value, for example ManuallyStopped, gets alert-danger.
    /// </summary>
    private string GetStatusClass(WorkerManagerStatus status)
    {
        return status switch
        {
            WorkerManagerStatus.Running => "",
            WorkerManagerStatus.Migration => "alert-warning",
            _ => "alert-danger"
        };
    }
}
