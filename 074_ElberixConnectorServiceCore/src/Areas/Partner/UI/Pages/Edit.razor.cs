/*
 * Admin-only page that loads a partner by the route id, edits it in place and saves it through the
 * queue service. One cancellation source, cancelled on disposal, covers both the load and the
 * save.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;

using Radzen;

namespace Elberix.Connector.Service.Core.Areas.Partner.UI.Pages;

[Authorize(Policy = "IsAdmin")]
[Route("/areas/partner/edit/{PartnerId:guid}")]
public partial class Edit : ComponentBase, IDisposable
{
    [Inject] private IPartnerManagementQueueService PartnerManagementQueueService { get; set; }
    [Inject] private DialogService DialogService { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    
    [Parameter] public Guid PartnerId { get; set; }
    
    /// <summary>
    /// Runs on each parameter change, so a new id reloads Model; Model stays null until the first
    /// load completes.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        Model = await PartnerManagementQueueService.GetPartnerById(PartnerId, cts.Token);
    }

    private readonly CancellationTokenSource cts = new();

    private IPartner Model { get; set; }

    private async Task HandleValidSubmit()
    {
        await InvokeAsync(StateHasChanged);

        try
        {
            await PartnerManagementQueueService.UpdatePartner(Model, cts.Token);
            
            await DialogService.Confirm("Saved", "Done", null);
        }
        finally
        {
            // Runs even when the update throws, so the dialog is closed before the re-render.
            DialogService.Close();
            
            await InvokeAsync(StateHasChanged);
        }
    }

    private void NewApiKey()
    {
        // Reuses the first HTTP API integration and API key authorization found, creating each
        // only when missing; a new integration starts enabled.
        var httpApi = Model.IntegrationTypes.OfType<HttpApi>().FirstOrDefault();

        if (httpApi == null)
        {
            httpApi = new HttpApi();

            httpApi.Enabled = true;

            Model.IntegrationTypes.Add(httpApi);
        }

        var httpAuth = httpApi.Authorizations.OfType<ApiKeyAuthorization>().FirstOrDefault();

        if (httpAuth == null)
        {
            httpAuth = new ApiKeyAuthorization();

            httpApi.Authorizations.Add(httpAuth);
        }

        // Each call overwrites any earlier key with a fresh GUID string.
        httpAuth.Key = Guid.NewGuid().ToString();
        httpAuth.KeyName = "x-api-key";
        httpAuth.PartnerToService = true;

        StateHasChanged();
    }

    public void Dispose()
    {
        GC.SuppressFinalize(this);
        
        // Cancel comes before Dispose so that a pending load or save observes the cancellation.
        cts.Cancel();
        cts.Dispose();
    }
}
