/*
 * Base for Blazor pages that edit an existing connector configuration of type T, loaded by the Id
 * parameter. It loads and tracks the configuration like the details page, reloading on update
 * events and leaving for the index on delete events. HandleValidSubmit runs the subclass
 * validation hook and shows a progress dialog. It then sends an Update synchronization request
 * through the configuration queue and waits for the response. It checks the failure flag, the
 * stored hook and the validation errors in that order. Any exception becomes HasFailed plus a
 * prefixed ErrorMessage, and no partner records are changed here.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Exceptions;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Util;
using Elberix.Connector.Service.Core.Areas.FlowServer.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Pages.Dialogs;
using Elberix.Connector.Shared.Configuration;
using Elberix.EventAggregator;
using Radzen;
using Elberix.Connector.Service.Core.Areas.Configuration.Events;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Pages;

    public partial class EditBase<T> : ComponentBase, IDisposable where T : CoreConnectorConfigurationBase, new()
    {
        /// <summary>
        /// Shared by loads, reloads, the submit and GetPartnerSpecificProperties; recreated on each
        /// parameter set and cancelled in Dispose.
        /// </summary>
        protected CancellationTokenSource cts  = new CancellationTokenSource();
        
        private SubscriptionToken? deletedEventToken;
        private SubscriptionToken? updatedEventToken;

        /// <summary>
        /// Set when any step of the submit throws; reset at the start of each submit.
        /// </summary>
        protected bool HasFailed;
        /// <summary>
        /// Holds the last hook message or the prefixed failure text; each submit overwrites it with
        /// the validation hook's result.
        /// </summary>
        protected string? ErrorMessage;
        /// <summary>
        /// Set in finally after every submit, successful or not.
        /// </summary>
        protected bool CreateDone;

        [Inject] protected IConfigurationRepository<T> ConfigurationRepository { get; set; } = null!;

        [Inject] protected IConfigurationValidationService<T> ConfigurationValidationService { get; set; } = null!;

        [Inject] protected IRequestContextFactory RequestContextFactory { get; set; } = null!;

        [Inject] protected DialogService DialogService { get; set; } = null!;

        [Inject] protected NavigationManager NavigationManager { get; set; } =null!;

        /// <summary>
        /// Used only by GetPartnerSpecificProperties, which reads partners from the repository
        /// instead of the queue.
        /// </summary>
        [Inject] private IPartnerRepository PartnerRepository { get; set; } = null!;

        [Inject] protected AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;

        [Inject] protected IEnvironmentService EnvironmentService { get; set; }

        [Inject] protected IConfigurationQueueService ConfigurationQueueService { get; set; }

        [Inject] private IEventAggregator EventAggregator { get; set; } = null!;

        [Parameter] public Guid Id { get; set; }

        /// <summary>
        /// Null until the first load completes; the submit sends this same instance as the
        /// configuration.
        /// </summary>
        protected T ConnectorConfiguration { get; set; } = null!;

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            cts = new CancellationTokenSource();
            // The load uses a fresh internal ad hoc context and the newly created token.
            ConnectorConfiguration = await ConfigurationRepository.GetConfigurationByIdAsync(Id, RequestContextFactory.CreateInternalAdHocContext(), cts.Token);

            // Subscriptions are repeated on every parameter set; the previous pair is disposed
            // first, and the stored tokens keep the latest pair for disposal.
            deletedEventToken?.Dispose();
            updatedEventToken?.Dispose();
            deletedEventToken = EventAggregator.GetEvent<ConfigurationDeletedEvent>().Subscribe(ConfigurationDeleted, ThreadOption.UIThread);
            updatedEventToken = EventAggregator.GetEvent<ConfigurationUpdatedEvent>().Subscribe(ConfigurationUpdated, ThreadOption.UIThread);
        }
        
        /// <summary>
        /// Ignores events for other configurations. A matching update replaces the edited instance
        /// with the stored one, so changes on the page that were not yet submitted are replaced.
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
        /// Acts only when the deleted configuration is the one being edited.
        /// </summary>
        private async void ConfigurationDeleted(ConnectorConfigurationSlim connectorConfigurationSlim)
        {
            if (connectorConfigurationSlim.Id == Id)
            {
                
                // Waits until the user closes the notice, then leaves the edit page for the
                // index.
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

        /// <summary>
        /// Subclass hook: a non-blank result aborts the submit before the dialog opens or any
        /// request is queued. The base returns an empty string.
        /// </summary>
        protected virtual Task<string> OnConfigurationValidationNeeded(CancellationToken cancellationToken)
        {
            return Task.FromResult("");
        }

        /// <summary>
        /// Subclass hook run after the queue reports no failure; a non-blank result is reported as
        /// a failure even though the update was already synchronized.
        /// </summary>
        public virtual Task<string> OnConfigurationStored(CancellationToken cancellationToken)
        {
            return Task.FromResult("");
        }

        protected async Task HandleValidSubmit()
        {
            HasFailed = false;
            // Renders the reset flag before the awaits start.
            StateHasChanged();

            try
            {
                ErrorMessage = await OnConfigurationValidationNeeded(cts.Token);
                if (!string.IsNullOrWhiteSpace(ErrorMessage))
                {
                    throw new GenericConfigurationException(ErrorMessage);
                }

                // Opened without awaiting and closed in the finally block.
                var dialogModel = new ProgressDialogModel { Text = "Updating configuration and synchronizing with connected Flow Servers " };

                DialogService.Open<ProgressDialog>("Synchronizing",
                    new Dictionary<string, object> { { "DialogModel", dialogModel } },
                    new DialogOptions { Width = "450px", Height = "230px" });

                var authenticationState = await AuthenticationStateProvider.GetAuthenticationStateAsync();

                var correlationId = EnvironmentService.GuidService.NewGuid();
                // The request and message share one correlation id, while the synchronization id
                // is a separate Guid; ChangedBy falls back to unknown if the state, user, identity
                // or name is null.
                var response = await ConfigurationQueueService.AddSynchronousRequestAndWaitForResponse(new ConfigurationRequestQueueItem
                   {
                       RequestContext = new RequestContext
                       {
                           CorrelationId = correlationId,
                           Created = EnvironmentService.DateTimeService.UtcNow,
                           Partner = Partner.Model.Partner.InternalPartner
                       },
                       SynchronizationId = EnvironmentService.GuidService.NewGuid(),
                       Message = new InternalConfigurationSynchronizationRequestMessage<T>
                       {
                           Change = ConfigurationChange.Update,
                           ChangedBy = authenticationState?.User?.Identity?.Name ?? "unknown",
                           CorrelationId = correlationId,
                           CreationTime = EnvironmentService.DateTimeService.UtcNow,
                           FlowUser = "N/A",
                           Configuration = ConnectorConfiguration
                       }
                   }, cts.Token);

                // An update fails first on the response's HasFailed flag, before the stored hook
                // and validation errors.
                if (response.Message.HasFailed)
                {
                    throw new GenericConfigurationException(response.Message.ErrorMessage);
                }

                ErrorMessage = await OnConfigurationStored(cts.Token);
                if (!string.IsNullOrWhiteSpace(ErrorMessage))
                {
                    throw new GenericConfigurationException(ErrorMessage);
                }

                // Errors are joined with CRLF plus a space, so X and Y give X, CRLF, a space, then
                // Y; the catch then adds its prefix.
                if (response.Message.ValidationErrors.Any())
                {
                    throw new GenericConfigurationException(string.Join("\r\n ", response.Message.ValidationErrors));
                }
            }
            catch (Exception e)
            {
                HasFailed = true;
                // For example, a queue failure message Queue down becomes Failed to update config.
                // Queue down.
                ErrorMessage = $"Failed to update config. {e.Message}";
            }
            finally
            {
                // Runs whether or not the dialog was opened, as when the validation hook fails
                // first.
                DialogService.Close(null);
                CreateDone = true;
                StateHasChanged();
            }
        }

        protected async Task<List<PartnerDependentProperty>> GetPartnerSpecificProperties()
        {
            // Reads partners from the repository with the shared token and lets the configuration
            // build its empty per-partner property list.
            var partners = await PartnerRepository.ListAsync(cts.Token);
            return ConnectorConfiguration.GetEmptyPartnerSpecificPropertiesForConfiguration(partners);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Subscriptions are released first so no further events reach the handlers, then
                // pending calls are cancelled.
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
