/*
 * Base for a Blazor page that lists configurations of type T and keeps the list current. Each time
 * parameters are set, it loads every configuration from the repository and subscribes to the
 * added, updated and deleted configuration events, whose handlers reload the list and re-render.
 * DeleteConfiguration asks for confirmation, sends a synchronous delete request through the
 * configuration queue, and removes the item locally on success. Dispose drops the subscriptions
 * and cancels the token source that every repository and queue call here uses.
 */
using Microsoft.AspNetCore.Components;
using Elberix.Connector.Service.Core.Areas.Configuration.Exceptions;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.FlowServer.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Pages.Dialogs;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Configuration;
using Elberix.EventAggregator;
using Elberix.Connector.Service.Core.Areas.Configuration.Events;
using Radzen.Blazor;
using Radzen;
using Microsoft.AspNetCore.Components.Authorization;
using Elberix.Connector.Runtime.Services;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Pages;

public class IndexBase<T> : ComponentBase, IDisposable
    where T : CoreConnectorConfigurationBase
{
    [Inject] protected IConfigurationRepository<T> ConfigurationRepository { get; set; }
    [Inject] protected IRequestContextFactory RequestContextFactory { get; set; }
    [Inject] protected DialogService DialogService { get; set; }
    [Inject] protected AuthenticationStateProvider AuthenticationStateProvider { get; set; }
    [Inject] protected IEnvironmentService EnvironmentService { get; set; }
    [Inject] protected IConfigurationQueueService ConfigurationQueueService { get; set; }
    /// <summary>
    /// Stays null until the first load in OnParametersSetAsync finishes; the event handlers and
    /// DeleteConfiguration replace or change it afterwards.
    /// </summary>
    protected IList<T> Configurations = null;
    /// <summary>
    /// Its token is passed to every repository and queue call; Dispose cancels and disposes
    /// whichever source is current.
    /// </summary>
    protected CancellationTokenSource cts = new CancellationTokenSource();
    [Inject] private IEventAggregator EventAggregator { get; set; }
    private SubscriptionToken deletedEventToken;
    private SubscriptionToken updatedEventToken;
    private SubscriptionToken addedEventToken;

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        // A fresh source each time parameters are set, so the loads and calls that follow start
        // with a token that is not cancelled.
        cts = new CancellationTokenSource();
        Configurations = await ConfigurationRepository.GetAllConfigurationsAsync(cts.Token);
        // Handlers run on the UI thread option. The tokens are kept so that Dispose can
        // unsubscribe them; the previous set is disposed before it is replaced.
        deletedEventToken?.Dispose();
        updatedEventToken?.Dispose();
        addedEventToken?.Dispose();
        deletedEventToken = EventAggregator.GetEvent<ConfigurationDeletedEvent>().Subscribe(ConfigurationDeleted, ThreadOption.UIThread);
        updatedEventToken = EventAggregator.GetEvent<ConfigurationUpdatedEvent>().Subscribe(ConfigurationUpdated, ThreadOption.UIThread);
        addedEventToken = EventAggregator.GetEvent<ConfigurationAddedEvent>().Subscribe(ConfigurationAdded, ThreadOption.UIThread);
    }

    /// <summary>
    /// Reloads the whole list rather than patching the changed item; the event payload is not used.
    /// </summary>
    private async void ConfigurationUpdated(ConnectorConfigurationSlim connectorConfigurationSlim)
    {
        // Awaits the async repository call. StateHasChanged goes through InvokeAsync so the
        // render runs on the component's dispatcher.
        Configurations = await ConfigurationRepository.GetAllConfigurationsAsync(cts.Token);
        _ = InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Same full reload as for updates; the deleted item's payload is not used.
    /// </summary>
    private async void ConfigurationDeleted(ConnectorConfigurationSlim connectorConfigurationSlim)
    {
        Configurations = await ConfigurationRepository.GetAllConfigurationsAsync(cts.Token);
        _ = InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Fetches only the new configuration by id with an internal ad hoc context and appends it for
    /// an immediate render, then reloads the full list and renders again so the list ends up
    /// exactly as the repository returns it.
    /// </summary>
    private async void ConfigurationAdded(ConnectorConfigurationSlim connectorConfigurationSlim)
    {
        var domainConfiguration = await ConfigurationRepository.GetConfigurationByIdAsync(connectorConfigurationSlim.Id, RequestContextFactory.CreateInternalAdHocContext(), cts.Token);
        Configurations.Add(domainConfiguration);
        _ = InvokeAsync(StateHasChanged);
        Configurations = await ConfigurationRepository.GetAllConfigurationsAsync(cts.Token);
        _ = InvokeAsync(StateHasChanged);
    }

    /// <summary>True when the configuration was deleted (confirmed, and the queue reported no failure).</summary>
    protected async Task<bool> DeleteConfiguration(T configToDelete)
    {
        var deleted = false;
        // Confirm returns a nullable bool, so only an explicit Yes proceeds; No or a dismissed
        // dialog returns false without sending any request.
        if (await DialogService.Confirm($"Are you sure you want to delete {configToDelete.Name}?", "Confirm", new ConfirmOptions() { OkButtonText = "Yes", CancelButtonText = "No" }) == true)
        {
            try
            {
                var deletingProgressDialogModel = new ProgressDialogModel() { Text = "Deleting configuration at connected Flow Servers" };
                // Opened without awaiting so the progress dialog stays visible while the request
                // runs; the finally block closes it.
                DialogService.Open<ProgressDialog>("Synchronizing",
                   new Dictionary<string, object>() { { nameof(ProgressDialog.DialogModel), deletingProgressDialogModel } },
                   new DialogOptions() { Width = "450px", Height = "230px" });

                var authenticationState = await AuthenticationStateProvider.GetAuthenticationStateAsync();
                // One correlation id is written into both the request context and the message,
                // which ties them together.
                var correlationId = EnvironmentService.GuidService.NewGuid();

                // Waits for the result of the delete synchronization, which carries validation
                // errors and a failure flag; ChangedBy falls back to "unknown" when no user name
                // is available.
                var response = await ConfigurationQueueService.AddSynchronousRequestAndWaitForResponse(new ConfigurationRequestQueueItem()
                {
                    RequestContext = new RequestContext
                    {
                        CorrelationId = correlationId,
                        Created = EnvironmentService.DateTimeService.UtcNow,
                        Partner = Partner.Model.Partner.InternalPartner
                    },
                    SynchronizationId = EnvironmentService.GuidService.NewGuid(),
                    Message = new InternalConfigurationSynchronizationRequestMessage<T>()
                    {
                        Change = ConfigurationChange.Deleted,
                        ChangedBy = authenticationState?.User?.Identity?.Name ?? "unknown",
                        CorrelationId = correlationId,
                        CreationTime = EnvironmentService.DateTimeService.UtcNow,
                        FlowUser = "N/A",
                        Configuration = configToDelete
                    }
                }, cts.Token);

                // Validation errors become one exception so the catch below shows them in the
                // failure dialog; errors "A" and "B" are joined as "A", a line break and a space,
                // then "B".
                if (response.Message.ValidationErrors != null && response.Message.ValidationErrors.Any())
                    throw new GenericConfigurationException(string.Join("\r\n ", response.Message.ValidationErrors));

                // The local list changes only when the queue reports no failure; a failed response
                // without validation errors returns false and shows no dialog.
                deleted = !response.Message.HasFailed;
                if (deleted)
                    Configurations.Remove(configToDelete);
            }
            catch (Exception ex)
            {
                // Once the page's token is cancelled, this rethrows instead of opening an error
                // dialog, and the finally block still runs.
                cts.Token.ThrowIfCancellationRequested();
                await DialogService.OpenAsync<GenericDialog>("Failed", new Dictionary<string, object>() { { nameof(GenericDialog.DialogModel), new GenericDialogModel() { Text = $"Failed to delete config. {ex.Message}" } } },
                    new DialogOptions() { Width = "450px", Height = "230px" });
            }
            finally
            {
                // Any failure dialog was awaited and has already closed, so this closes the
                // progress dialog; the re-render then shows the updated list.
                DialogService.Close();
                StateHasChanged();
            }
        }
        return deleted;
    }

    /// <summary>
    /// Only the disposing path does work: the subscriptions are disposed so the handlers stop, and
    /// the current token source is cancelled so pending repository and queue calls are signalled to
    /// stop.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            deletedEventToken?.Dispose();
            updatedEventToken?.Dispose();
            addedEventToken?.Dispose();

            cts.Cancel();
            cts.Dispose();
        }
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
