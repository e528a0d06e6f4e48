/*
 * Base for Blazor pages that show one connector configuration of type T, chosen by the Id
 * parameter. Each parameter set reloads the configuration from the repository with an internal ad
 * hoc request context. It also resubscribes to configuration deleted and updated events on the UI
 * thread. An update for the same Id reloads the configuration and re-renders; a delete for the
 * same Id shows a notice and then navigates to the configuration index. Dispose drops both
 * subscriptions and cancels the shared token source.
 */
using Microsoft.AspNetCore.Components;
using Elberix.Connector.Service.Core.Areas.Configuration.Exceptions;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.FlowServer.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Pages.Dialogs;
using Elberix.EventAggregator;
using Radzen;
using Elberix.Connector.Service.Core.Areas.Configuration.Events;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Pages;

public class DetailsBase<T> : ComponentBase, IDisposable where T : CoreConnectorConfigurationBase, new()
{
    /// <summary>
    /// Shared by the initial load and by reloads in the update handler; recreated on each parameter
    /// set and cancelled in Dispose.
    /// </summary>
    protected CancellationTokenSource cts = new CancellationTokenSource();
    
    /// <summary>
    /// Held so each subscription can be released when the page resubscribes and on Dispose.
    /// </summary>
    private SubscriptionToken? deletedEventToken;
    private SubscriptionToken? updatedEventToken;
    [Inject] protected IConfigurationRepository<T> ConfigurationRepository { get; set; } = null!;

    [Inject] protected IRequestContextFactory RequestContextFactory { get; set; } = null!;

    [Inject] protected DialogService DialogService { get; set; } = null!;

    [Inject] protected IConfigurationValidationService<T> ConfigurationValidationService { get; set; } = null!;

    [Inject] protected NavigationManager NavigationManager { get; set; } =null!;
    
    [Inject] private IEventAggregator EventAggregator { get; set; } = null!;

    [Parameter] public Guid Id { get; set; }

    /// <summary>
    /// Null until the first load in OnParametersSetAsync completes.
    /// </summary>
    protected T ConnectorConfiguration { get; set; } = null!;

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        cts = new CancellationTokenSource();
        
        // Each load gets its own internal ad hoc context and uses the newly created token.
        ConnectorConfiguration = await ConfigurationRepository.GetConfigurationByIdAsync(Id, RequestContextFactory.CreateInternalAdHocContext(), cts.Token);

        // Subscriptions are taken again on every parameter set, so the previous pair is disposed
        // before the new one replaces it.
        deletedEventToken?.Dispose();
        updatedEventToken?.Dispose();
        deletedEventToken = EventAggregator.GetEvent<ConfigurationDeletedEvent>().Subscribe(ConfigurationDeleted, ThreadOption.UIThread);
        updatedEventToken = EventAggregator.GetEvent<ConfigurationUpdatedEvent>().Subscribe(ConfigurationUpdated, ThreadOption.UIThread);
    }
    
    /// <summary>
    /// Events for other configurations are ignored. A match reloads by the event's Id, which equals
    /// Id here, and InvokeAsync runs the render on the component's dispatcher.
    /// </summary>
    private async void ConfigurationUpdated(ConnectorConfigurationSlim connectorConfigurationSlim)
    {
        if (connectorConfigurationSlim.Id == Id)
        {
            ConnectorConfiguration =
                await ConfigurationRepository
                    .GetConfigurationByIdAsync(connectorConfigurationSlim.Id, RequestContextFactory.CreateInternalAdHocContext(),
                        cts.Token);
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// Acts only when the deleted configuration is the one this page shows.
    /// </summary>
    private async void ConfigurationDeleted(ConnectorConfigurationSlim connectorConfigurationSlim)
    {
        if (connectorConfigurationSlim.Id == Id)
        {
            
            // The dialog is awaited, so navigation only happens once the dialog
            // closes.
            var dialogReference = await DialogService.OpenAsync<GenericDialog>("Configuration deleted",
                new Dictionary<string, object>
                {
                    { 
                        "DialogModel",
                        new GenericDialogModel
                        {
                            Text = $"Configuration was deleted"
                        }
                    }
                },
                new DialogOptions
                {
                    Width = "450px",
                    Height = "230px"
                });
            NavigationManager.NavigateTo("areas/configuration/index");
        }
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Unsubscribing first stops new events from reaching the handlers, then pending calls
            // are cancelled.
            deletedEventToken?.Dispose();
            updatedEventToken?.Dispose();
            
            cts.Cancel();
            cts.Dispose();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
