/*
 * Base for Blazor pages that create a connector configuration of type T. HandleValidSubmit assigns
 * an Id if there is none and runs the subclass validation hook. If PushNewConfigToAllPartners is
 * set, it then grants every partner usage of that Id. Next it sends a Create synchronization
 * request through the configuration queue and waits for the reply while a progress dialog is
 * shown. Any failure lands in one catch that sets HasFailed and ErrorMessage and, when partners
 * were granted access, removes the matching authorizations again. The token source is recreated on
 * each parameter set and cancelled on dispose, and calls in flight share its token.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Exceptions;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Util;
using Elberix.Connector.Service.Core.Areas.FlowServer.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Pages.Dialogs;
using Elberix.Connector.Shared.Configuration;
using Radzen;

namespace Elberix.Connector.Service.Core.Areas.Configuration.Pages;

    public partial class CreateBase<T> : ComponentBase, IDisposable
        where T : CoreConnectorConfigurationBase, new()
    {
        /// <summary>
        /// Set by HandleValidSubmit when any step throws; cleared at the start of each submit.
        /// </summary>
        protected bool HasFailed;
        /// <summary>
        /// Set in the finally block whether the create succeeded or failed, so it marks that a
        /// submit has finished, not that it succeeded.
        /// </summary>
        protected bool CreateDone;

        [Inject] protected DialogService DialogService { get; set; } = null!;

        [Inject] protected AuthenticationStateProvider AuthenticationStateProvider { get; set; } = null!;

        [Inject] protected IEnvironmentService EnvironmentService { get; set; }

        [Inject] protected IConfigurationQueueService ConfigurationQueueService { get; set; }

        [Inject] protected IPartnerManagementQueueService PartnerManagementQueueService { get; set; }
        
        [Inject] protected NotificationService NotificationService { get; set; } = null!;

        /// <summary>
        /// Token source for every awaited call in HandleValidSubmit and
        /// GetPartnerSpecificProperties, except the revert; replaced in OnParametersSet and
        /// cancelled in Dispose.
        /// </summary>
        protected CancellationTokenSource cts  = new CancellationTokenSource();
        protected T ConnectorConfiguration { get; set; } = new();
        /// <summary>
        /// When true, each partner listed at submit time gets a ConfigurationAuthorization for the
        /// new Id with UsageAllowed set, and the catch block removes those entries again if
        /// creation fails.
        /// </summary>
        protected bool PushNewConfigToAllPartners = true;

        protected string ErrorMessage = "";

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            // Replaces the token source each time parameters are set; calls started after this use
            // the new token.
            cts = new CancellationTokenSource();
        }

        /// <summary>
        /// Subclass hook: a non-blank result aborts the submit before any partner is touched or any
        /// request is queued. The base returns an empty string, which passes.
        /// </summary>
        protected virtual Task<string> OnConfigurationValidationNeeded(CancellationToken cancellationToken)
        {
            return Task.FromResult("");
        }

        /// <summary>
        /// Subclass hook run after the queue reports no failure; a non-blank result is thrown as an
        /// error, which triggers the partner revert even though the synchronization has already
        /// happened.
        /// </summary>
        public virtual Task<string> OnConfigurationStored(CancellationToken cancellationToken)
        {
            return Task.FromResult("");
        }

        protected async Task HandleValidSubmit()
        {
            // Clearing the state and rendering first removes the previous attempt's error from the
            // page before the awaits begin.
            HasFailed = false;
            ErrorMessage = string.Empty;
            StateHasChanged();

            try
            {
                // An Id is needed before partner authorizations are added, because those entries
                // and the later revert both match on it; an Id that is already set is kept.
                if (ConnectorConfiguration.Id == Guid.Empty)
                {
                    ConnectorConfiguration.Id = EnvironmentService.GuidService.NewGuid();
                }

                ErrorMessage = await OnConfigurationValidationNeeded(cts.Token);
                if (!string.IsNullOrWhiteSpace(ErrorMessage))
                {
                    throw new GenericConfigurationException(ErrorMessage);
                }

                if (PushNewConfigToAllPartners)
                {
                    // Partners are updated one at a time; if an update throws midway, the catch
                    // lists partners again and removes the entry only from those that carry it.
                    var partners = await PartnerManagementQueueService.ListPartners(cts.Token);
                    foreach (var partner in partners)
                    {
                        partner.ConfigurationAuthorizations.Add(new ConfigurationAuthorization
                        {
                            ConfigurationId = ConnectorConfiguration.Id,
                            UsageAllowed = true
                        });
                        await PartnerManagementQueueService.UpdatePartner(partner, cts.Token);
                    }
                }

                // The dialog is opened without awaiting, so the code goes on while it is shown;
                // the finally block closes it.
                var dialogModel = new ProgressDialogModel { Text = "Creating configuration and synchronizing with connected Flow Servers " };

                DialogService.Open<ProgressDialog>("Synchronizing",
                    new Dictionary<string, object> { { "DialogModel", dialogModel } },
                    new DialogOptions { Width = "450px", Height = "230px" });

                var authenticationState = await AuthenticationStateProvider.GetAuthenticationStateAsync();

               var correlationId = EnvironmentService.GuidService.NewGuid();
               // The request and its message share one correlation id, while the synchronization
               // id is a separate new Guid; ChangedBy falls back to unknown when the state, user,
               // identity or name is null.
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
                           Change = ConfigurationChange.Create,
                           ChangedBy = authenticationState?.User?.Identity?.Name ?? "unknown",
                           CorrelationId = correlationId,
                           CreationTime = EnvironmentService.DateTimeService.UtcNow,
                           FlowUser = "N/A",
                           Configuration = ConnectorConfiguration
                       }
                   }, cts.Token);

                if (response.Message.HasFailed)
                {
                    throw new GenericConfigurationException(response.Message.ErrorMessage);
                }

                ErrorMessage = await OnConfigurationStored(cts.Token);
                if (!string.IsNullOrWhiteSpace(ErrorMessage))
                {
                    throw new GenericConfigurationException(ErrorMessage);
                }

                // Validation errors are checked after the stored hook and joined with CRLF plus a
                // space, so errors A and B become A, CRLF, a space, then B.
                if (response.Message.ValidationErrors.Any())
                {
                    throw new GenericConfigurationException(string.Join("\r\n ", response.Message.ValidationErrors));
                }

                NotificationService.Notify(NotificationSeverity.Success, $" Connector configuration successfully created", "", 3000);
            }
            catch (Exception e)
            {
                HasFailed = true;
                // Overwrites any hook message with the prefixed exception text; for example, a
                // hook returning Name missing ends up as Failed to create config. Name missing.
                ErrorMessage = $"Failed to create config. {e.Message}";
                
                // Revert push to partners
                if (PushNewConfigToAllPartners)
                {
                    // The revert uses CancellationToken.None, so it still runs if cts has been
                    // cancelled, for example after the page was disposed.
                    IPartner[] partners = await PartnerManagementQueueService.ListPartners(CancellationToken.None);
                    
                    foreach (var partner in partners)
                    {
                        // Only the first authorization with the new Id is removed per partner, and
                        // partners without one are not updated again.
                        var configurationAuthorization = partner.ConfigurationAuthorizations.FirstOrDefault(ca => ca.ConfigurationId == ConnectorConfiguration.Id);
                        if (configurationAuthorization != null)
                        {
                            partner.ConfigurationAuthorizations.Remove(configurationAuthorization);
                            await PartnerManagementQueueService.UpdatePartner(partner, CancellationToken.None);
                        }
                    }
                }
            }
            finally
            {
                // Runs on success and failure alike, including failures that happen before the
                // dialog was opened.
                DialogService.Close(null);
                CreateDone = true;
                StateHasChanged();
            }
        }

        protected async Task<List<PartnerDependentProperty>> GetPartnerSpecificProperties()
        {
            var partners = await PartnerManagementQueueService.ListPartners(cts.Token);
            // Lists partners through the queue service with the shared token and hands them to the
            // configuration to build its empty per-partner property list.
            return ConnectorConfiguration.GetEmptyPartnerSpecificPropertiesForConfiguration(partners);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cancels awaited calls that are still running before the source is disposed.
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
