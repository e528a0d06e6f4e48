/*
 * Blazor page that lists partners in a grid and lets the user select, save, delete or copy an API
 * key for one. Partners are loaded from the queue service into a local list that the grid shows,
 * and add and delete events from the event aggregator keep that list in step. Deleting goes
 * through confirmation dialogs and then a queued request whose response decides whether the local
 * entry is dropped. One cancellation source ties every service call to the component's lifetime,
 * and Dispose unsubscribes the events and cancels it.
 */
namespace Elberix.Connector.Service.Core.Areas.Partner.UI.Pages;

using Microsoft.AspNetCore.Components;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Responses;
using Elberix.Connector.Service.Core.Areas.Partner.Events;
using Elberix.Connector.Service.Core.Areas.FlowServer.Model;
using Elberix.Connector.Service.Core.Pages.Dialogs;
using Elberix.Connector.Service.Core.Shared;
using Elberix.EventAggregator;
using Radzen;
using Syncfusion.Blazor.Grids;
using Syncfusion.Blazor.Notifications;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

[Route("/areas/partner")]
[Route("/areas/partner/index")]
public sealed partial class Index : ComponentBase, IDisposable
{
    /// <summary>
    /// Backing list for the grid; it stays null until the first load finishes, and the event
    /// handlers and delete assume it has been set.
    /// </summary>
    private List<IPartner>? partners;
    private SfGrid<IPartner>? Grid;

    /// <summary>
    /// Shared token for every service call on this page; it is cancelled only in Dispose.
    /// </summary>
    private readonly CancellationTokenSource cts = new();

    [Inject]
    private IPartnerManagementQueueService PartnerManagementQueueService { get; set; } = default!;

    [Inject]
    private IEventAggregator EventAggregator { get; set; } = default!;

    [Inject]
    private DialogService DialogService { get; set; } = default!;

    [Inject]
    private IClipboardService ClipboardService { get; set; } = default!;

    /// <summary>
    /// Partner picked by a grid row; Save and Delete assume it is non-null.
    /// </summary>
    private IPartner? selectedPartner;
    private SfToast toastObj = default!;

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        // The full list is fetched again each time parameters are set, replacing the previous
        // list.
        var response = await this.PartnerManagementQueueService.ListPartners(this.cts.Token);

        this.partners = new List<IPartner>(response);

        // Handlers are marshalled to the UI thread, so they can change the list and the grid
        // directly.
        this.EventAggregator.GetEvent<PartnerAddedEvent>().Subscribe(this.PartnerAdded, ThreadOption.UIThread);
        this.EventAggregator.GetEvent<PartnerDeletedEvent>().Subscribe(this.PartnerDeleted, ThreadOption.UIThread);
    }

    private void PartnerDeleted(IPartner e)
    {
        // Matches by Id rather than by reference, because the event carries its own instance;
        // unknown ids remove nothing.
        this.partners!.RemoveAll(p => p.Id == e.Id);
        
        _ = this.InvokeAsync(() => this.Grid!.Refresh());
        
        this.InvokeAsync(this.StateHasChanged);
    }

    private void PartnerAdded(IPartner e)
    {
        // Only the concrete Model.Partner type is added; any other IPartner leaves the list
        // unchanged, though the grid is still refreshed.
        if (e is Model.Partner p)
        {
            this.partners!.Add(p);
        }

        _ = this.InvokeAsync(() => this.Grid!.Refresh());

        this.InvokeAsync(this.StateHasChanged);
    }

    private async Task DeletePartner(IPartner partner)
    {
        // The Flow Server warning is shown only for tagged partners because of the short-circuit;
        // declining it returns, and accepting it falls through to the normal confirmation, so
        // tagged partners see two dialogs.
        if (partner.Tags != null && partner.Tags.Any(t => t.Tag == "FlowServer") &&
            await DialogService.Confirm($"You are about to remove a Flow Server connection. You might want to do a un-register first. Continue?", "Confirm", new ConfirmOptions() { OkButtonText = "Yes", CancelButtonText = "No" }) == false)
        {
            return;
        }
        else if (await DialogService.Confirm($"Are you sure you want to delete '{partner.Name}'?", "Confirm", new ConfirmOptions() { OkButtonText = "Yes", CancelButtonText = "No" }) == true)
        {
            var response = await this.PartnerManagementQueueService.EnqueueAndWaitForResponse(new DeletePartnerRequest { PartnerId = partner.Id }, this.cts.Token);

            // A failed request or a Deleted flag of false both count as failure; the cast assumes
            // the response is a DeletePartnerResponse.
            if (response.HasFailed || !((DeletePartnerResponse)response.Response!).Deleted)
            {
                await this.DialogService!.OpenAsync<GenericDialog>("Failed", new Dictionary<string, object>()
                {
                    { "DialogModel", new GenericDialogModel() { Text = "Failed to delete" } }
                },
                new DialogOptions() { Width = "450px", Height = "230px" });
            }
            else
            {
                // Removes by reference, which works because the partner came from this list
                // through the grid.
                this.partners!.Remove(partner);
            }

            // The selection is cleared whether or not the delete succeeded.
            this.selectedPartner = null;
            this.StateHasChanged();
        }
    }

    private async Task RowSelect(RowSelectEventArgs<IPartner> obj)
    {
        this.selectedPartner = obj.Data;
        await this.InvokeAsync(this.StateHasChanged);
    }

    private async Task Save()
    {
        // Sends the edited selected partner and waits for it before refreshing the grid and
        // showing a 5000 ms toast.
        await this.PartnerManagementQueueService.UpdatePartner(this.selectedPartner!, this.cts.Token);

        await this.Grid!.Refresh();

        await this.toastObj.ShowAsync(new ToastModel()
        {
            Title = "Saved",
            Content = "Partner updated",

            Position = new ToastPosition() { X = "Center", Y = "Top" },
            Timeout = 5000
        });

        await this.InvokeAsync(this.StateHasChanged);
    }

    private async Task Delete()
    {
        await this.DeletePartner(this.selectedPartner!);
    }

    public async Task CopyToClipboard(string key)
    {
        await this.ClipboardService.WriteText(key);

        await this.toastObj.ShowAsync(new ToastModel()
        {
            Title = "Copied",
            Content = "API key copied to clipboard",

            Position = new ToastPosition() { X = "Center", Y = "Top" },
            Timeout = 5000
        });
    }

    public void Dispose()
    {
        this.EventAggregator.GetEvent<PartnerAddedEvent>().Unsubscribe(this.PartnerAdded);
        this.EventAggregator.GetEvent<PartnerDeletedEvent>().Unsubscribe(this.PartnerDeleted);

        // Cancelling ends any pending service call that observes the token before the source is
        // disposed.
        this.cts.Cancel();
        this.cts.Dispose();
    }
}
