/*
 * Runs queued partner-management requests: the execution service creates PartnerQueueWorker
 * instances, and each worker routes a dequeued request by its concrete type to add, update,
 * delete, list or fetch partners, or to activate or deactivate HTTP polling. Writes go through
 * IPartnerRepository, after which the partner is read back and a partner event is published
 * through the event aggregator with the request context. Activating polling for a partner tagged
 * FlowServer posts a registration message built from the connector's information and the reflected
 * TConfig configuration keys. On success it copies the server's answer and endpoints onto the
 * partner and saves it through the internal update path, which only the internal partner's context
 * may use. Deactivation posts an unregister message to the stored Unregister endpoint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Attributes;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Partner.Events;
using Elberix.Connector.Service.Core.Areas.Partner.Exceptions;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Repositories;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Requests;
using UsernameAuthorization = Elberix.Connector.Service.Core.Areas.Partner.Model.UsernameAuthorization;
using ApiKeyAuthorization = Elberix.Connector.Service.Core.Areas.Partner.Model.ApiKeyAuthorization;
using ApiKeyLocation = Elberix.Connector.Service.Core.Areas.Partner.Model.ApiKeyLocation;
using HttpBaseUri = Elberix.Connector.Service.Core.Areas.Partner.Model.HttpBaseUri;
using PartnerTag = Elberix.Connector.Service.Core.Areas.Partner.Model.PartnerTag;
using Elberix.Connector.Service.Core.Areas.Partner.Services.Responses;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.Configuration.Model.Attributes;
using Elberix.Connector.Shared.ServiceRegistration;
using Elberix.EventAggregator;
using ConnectorConfigurationKey = Elberix.Connector.Shared.Configuration.Model.ConnectorConfigurationKey;
using RegistrationConfigurationKey = Elberix.Connector.Shared.ServiceRegistration.ConnectorConfigurationKey;

namespace Elberix.Connector.Service.Core.Areas.Partner.Services;

/// <summary>
/// Service that manages partners
/// </summary>
[LoggingCategory(LoggingCategoryKey)]
public class PartnerManagementExecutionService<TConfig> : ExecutionServiceBase, IPartnerManagementExecutionService
    where TConfig : ConnectorConfigurationBase
{
    /// <summary>The key for our logging category</summary>
    private const string LoggingCategoryKey = "PartnerManagementExecutionService";

    /// <summary>
    /// The <see cref="IPartnerManagementQueueService"/> that we use to retrieve outstanding tasks.
    /// </summary>
    private readonly IPartnerManagementQueueService queueService;

    /// <summary>
    /// The <see cref="IPartnerRepository"/> that we use for saving re-trieving partners.
    /// </summary>
    private readonly IPartnerRepository partnerRepository;

    /// <summary>
    /// The <see cref="IPartnerSpecificSettingRepository"/> that we use to retrieve allowed values for partner specific settings.
    /// </summary>
    private readonly IPartnerSpecificSettingRepository partnerSpecificSettingRepository;

    /// <summary>
    /// Identity and switches of this connector (id, display name, species, version, HTTP API flag
    /// and so on); it is passed on to every worker, which copies these values into registration and
    /// unregistration messages.
    /// </summary>
    private readonly IConnectorServiceInformation connectorServiceInformation;
    /// <summary>
    /// Passed on to every worker, which creates a fresh HttpClient from it for each registration or
    /// unregistration call.
    /// </summary>
    private readonly IHttpClientFactory httpClientFactory;

    /// <inheritdoc />
    public PartnerManagementExecutionService(IEventAggregator eventAggregator,
        IPartnerManagementQueueService queueService,
        IConnectorServiceInformation connectorServiceInformation,
        IHttpClientFactory httpClientFactory,
        IPartnerRepository partnerRepository,
        IPartnerSpecificSettingRepository partnerSpecificSettingRepository,
        ILogger<PartnerManagementExecutionService<TConfig>> logger,
        IEnvironmentService environmentService, IScalingSettingsRepository scalingSettingsRepository) :
        base(queueService, logger, eventAggregator, environmentService, scalingSettingsRepository)
    {
        // The queue service goes to the base class and is also kept here, because CreateNewWorker
        // hands it to each new worker.
        this.queueService = queueService;
        this.connectorServiceInformation = connectorServiceInformation;
        this.httpClientFactory = httpClientFactory;
        this.partnerRepository = partnerRepository;
        this.partnerSpecificSettingRepository = partnerSpecificSettingRepository;
    }

    /// <inheritdoc />
    public override string Name => "Partner management execution";

    /// <inheritdoc />
    public override string LoggingCategory => LoggingCategoryKey;

    /// <inheritdoc />
    protected override IWorker CreateNewWorker()
    {
        // Every worker shares this service's repositories, aggregator and factory. This service
        // itself is passed as the worker's IWorkerManager, together with the service's own
        // cancellation token.
        return new PartnerQueueWorker(queueService, EventAggregator, partnerRepository, partnerSpecificSettingRepository, connectorServiceInformation, httpClientFactory,
            this, EnvironmentService, Logger, CancellationToken);
    }

    /// <summary>
    /// Worker that processes the queued partner operation requests.
    /// </summary>
    protected class PartnerQueueWorker : QueueWorkerBase<PartnerOperationRequestQueueItem,
        PartnerOperationResponseQueueItem, PartnerOperationRequestMessage, PartnerOperationResponseMessage>
    {
        /// <summary>
        /// The worker keeps its own reference to the aggregator because every method that writes a
        /// partner publishes an event once the repository call has finished.
        /// </summary>
        private readonly IEventAggregator eventAggregator;
        private readonly IPartnerRepository partnerRepository;
        private readonly IPartnerSpecificSettingRepository specificSettingRepository;
        /// <summary>
        /// Supplies the id and other fields that identify this connector in the registration and
        /// unregistration messages.
        /// </summary>
        private readonly IConnectorServiceInformation connectorServiceInformation;
        private readonly IHttpClientFactory httpClientFactory;

        /// <inheritdoc />
        public PartnerQueueWorker(IPartnerManagementQueueService queueService, IEventAggregator eventAggregator,
            IPartnerRepository partnerRepository, IPartnerSpecificSettingRepository specificSettingRepository, IConnectorServiceInformation connectorServiceInformation,
            IHttpClientFactory httpClientFactory,
            IWorkerManager manager, IEnvironmentService environmentService, ILogger logger, CancellationToken cancellationToken) :
            base(queueService, manager, environmentService, logger, eventAggregator, cancellationToken)
        {
            this.eventAggregator = eventAggregator;
            this.partnerRepository = partnerRepository;
            this.specificSettingRepository = specificSettingRepository;
            this.connectorServiceInformation = connectorServiceInformation;
            this.httpClientFactory = httpClientFactory;
        }

        /// <inheritdoc />
        protected override async Task<PartnerOperationResponseMessage> InternalDoJob(PartnerOperationRequestMessage request, IRequestContext requestContext,
            CancellationToken cancellationToken)
        {
            // Dispatch goes by the runtime type of the payload, and the first matching case wins.
            // The read cases are handled inline, and everything else goes to a private method.
            // Repository calls inside use the worker's CancellationTokenSource token rather than
            // the cancellationToken parameter.
            switch (request.Request)
            {
                case AddPartnerRequest addPartnerRequest:
                    return await AddPartner(requestContext, addPartnerRequest);

                case InternalAddPartnerRequest internalAddPartnerRequest:
                    return await InternalAddPartner(requestContext, internalAddPartnerRequest);

                case UpdatePartnerRequest updatePartnerRequest:
                    return await UpdatePartner(requestContext, updatePartnerRequest);

                case InternalUpdatePartnerRequest internalUpdatePartnerRequest:
                    return await InternalUpdatePartner(requestContext, internalUpdatePartnerRequest);
                
                case ActivateHttpPollRequest activateHttpPollRequest:
                    return await ActivateHttpPoll(requestContext, activateHttpPollRequest);

                case DeactivateHttpPollRequest deactivateHttpPollRequest:
                    return await DeactivateHttpPoll(requestContext, deactivateHttpPollRequest);

                case InternalGetPartnerByIdRequest internalGetPartnerByIdRequest:
                    // Returns whatever the repository yields, so the response holds null when no
                    // partner has that id. Reads publish no event.
                    var p = await partnerRepository.GetByIdAsync(internalGetPartnerByIdRequest.PartnerId, CancellationTokenSource.Token);
                    return new PartnerOperationResponseMessage {Response = new InternalByIdResponse {Partner = p}};
                
                case ListPartnersRequest listPartnersRequest:
                    // The repository result is turned into an array for the response. No filtering
                    // or paging takes place here.
                    var l = await partnerRepository.ListAsync(CancellationTokenSource.Token);
                    return new PartnerOperationResponseMessage {Response = new ListPartnersResponse {Partners = l.ToArray()}};

                case DeletePartnerRequest deletePartnerRequest:
                    return await DeletePartner(requestContext, deletePartnerRequest);

                default:
                    // A request type with no case gets a null response message instead of an
                    // exception.
                    return null;
            }
        }

        /// <summary>
        /// Implementation of internal update partner functionality, used for overwriting most of the updated data
        /// </summary>
        /// <param name="requestContext">A <see cref="IRequestContext"/> containing information about the context of the current request.</param>
        /// <param name="internalUpdatePartnerRequest">The <see cref="InternalUpdatePartnerRequest"/> indicating the partner model to update</param>
        private async Task<PartnerOperationResponseMessage> InternalUpdatePartner(IRequestContext requestContext,
            InternalUpdatePartnerRequest internalUpdatePartnerRequest)
        {
            // This is a fail-safe to protect against accidentally writing or otherwise processing private keys from non-internal partners
            if (!Equals(requestContext.Partner, Model.Partner.InternalPartner)) throw new GenericPartnerException("InternalUpdatePartnerRequest only allowed for internal partner");
            
            // The supplied object is written as a whole, without merging it with stored fields as
            // UpdatePartner does. RegisterFlowServer calls this directly to save the endpoints,
            // key, name and version it has just changed.
            await partnerRepository.UpdateAsync(internalUpdatePartnerRequest.Partner, CancellationTokenSource.Token);

            // The partner is read back so that the event and the response carry what the
            // repository holds, not the caller's object.
            var p = await partnerRepository.GetByIdAsync(internalUpdatePartnerRequest.Partner.Id, CancellationTokenSource.Token);
            // PartnerUpdatedEvent subscribers receive the reloaded partner along with the request
            // context of the original request.
            eventAggregator.GetEvent<PartnerUpdatedEvent>().Publish(p, requestContext, "Occurred");
            
            return new PartnerOperationResponseMessage {Response = new InternalUpdatePartnerResponse {Partner = p}};
        }

        /// <summary>
        /// Implementation of internal add partner functionality, used for designating internal partner
        /// </summary>
        /// <param name="requestContext">A <see cref="IRequestContext"/> containing information about the context of the current request.</param>
        /// <param name="internalAddPartnerRequest">The <see cref="InternalAddPartnerRequest"/> indicating the kind of internal partner request.</param>
        private async Task<PartnerOperationResponseMessage> InternalAddPartner(IRequestContext requestContext,
            InternalAddPartnerRequest internalAddPartnerRequest)
        {
            // An empty id is replaced on the request only; the stored Partner object is passed
            // as-is, so its own id decides what is stored and is the one read back.
            if (internalAddPartnerRequest.PartnerId == Guid.Empty)
            {
                // A new id comes from the environment's guid service, so tests that replace that
                // service get predictable ids.
                internalAddPartnerRequest.PartnerId = EnvironmentService.GuidService.NewGuid();
            }

            await partnerRepository.AddAsync(internalAddPartnerRequest.Partner, CancellationTokenSource.Token);

            // A single reload feeds both the PartnerAddedEvent and the response, so both show the
            // stored record for the partner's id.
            var p = await partnerRepository.GetByIdAsync(internalAddPartnerRequest.Partner.Id, CancellationTokenSource.Token);
            eventAggregator.GetEvent<PartnerAddedEvent>().Publish(p, requestContext, "Occurred");
            
            return new PartnerOperationResponseMessage
            {
                Response = new InternalAddPartnerResponse
                {
                    Partner = p
                }
            };
        }

        /// <summary>
        /// Implementation of add partner functionality
        /// </summary>
        /// <param name="requestContext">A <see cref="IRequestContext"/> containing information about the context of the current request.</param>
        /// <param name="partnerCreationModel">The <see cref="AddPartnerRequest"/> indicating the partner model to create.</param>
        private async Task<PartnerOperationResponseMessage> AddPartner(IRequestContext requestContext, AddPartnerRequest partnerCreationModel)
        {
            // A supplied non-empty id is checked for a collision first. A null id or Guid.Empty
            // skips the check. This lookup uses CancellationToken.None, so the worker cannot
            // cancel it.
            if (partnerCreationModel.Id.HasValue && partnerCreationModel.Id.Value != Guid.Empty)
            {
                var partnerExists = await partnerRepository.GetByIdAsync(partnerCreationModel.Id.Value, CancellationToken.None);
                if (partnerExists is not null)
                {
                    throw new GenericPartnerException("Partner with given Id already exists");
                }
            }

            // Name is the only required field, and a whitespace-only name counts as missing. The
            // check runs after the id lookup, so a nameless request with an id still costs one
            // read.
            if (string.IsNullOrWhiteSpace(partnerCreationModel.Name))
            {
                throw new GenericPartnerException("Required field 'Name' missing");
            }

            // A null Id gets a fresh guid. Any supplied value is used as given, including
            // Guid.Empty, which the collision check above does not look up. IntegrationTypes
            // starts empty, so each integration added below appears at most once.
            var newPartner = new Model.Partner
            {
                Id = partnerCreationModel.Id ?? EnvironmentService.GuidService.NewGuid(),
                IntegrationTypes = new List<PartnerIntegration>(),
                Version = partnerCreationModel.Version,
                Name = partnerCreationModel.Name
            };

            // Tags are copied as new model objects that hold only the tag text. If the request has
            // no tag list, Tags keeps the model's default.
            if (partnerCreationModel.PartnerTags is not null)
            {
                newPartner.Tags =
                    partnerCreationModel.PartnerTags.Select(pt => new Model.PartnerTag {Tag = pt.Tag}).ToList();
            }

            // Each credential block in the request becomes one authorization entry on the HTTP API
            // integration. The ServiceToPartner and PartnerToService flags record which block it
            // came from, and both username and API key entries may be present for one direction.
            if (partnerCreationModel.HttpApiIntegration is not null)
            {
                var httpIntegration = new Model.HttpApi
                {
                    Enabled = partnerCreationModel.HttpApiIntegration.Enabled,
                    Authorizations = new List<PartnerAuthorization>()
                };
                // A missing BaseUris list becomes an empty list rather than null, so
                // RegisterFlowServer's FirstOrDefault over it needs no null check.
                httpIntegration.BaseUris = partnerCreationModel.HttpApiIntegration.BaseUris
                    ?.Select(b => new Model.HttpBaseUri { Enabled = b.Enabled, Uri = b.Uri }).ToList() ?? new List<Model.HttpBaseUri>();

                if (partnerCreationModel.HttpApiIntegration.ServiceToPartnerAuthentication is not null)
                {
                    if (partnerCreationModel.HttpApiIntegration.ServiceToPartnerAuthentication.UsernameAuthorization is not null)
                    {
                        httpIntegration.Authorizations.Add(new UsernameAuthorization
                        {
                            ServiceToPartner = true,
                            PartnerToService = false,
                            Password = partnerCreationModel.HttpApiIntegration.ServiceToPartnerAuthentication
                                .UsernameAuthorization.Password,
                            User = partnerCreationModel.HttpApiIntegration.ServiceToPartnerAuthentication.UsernameAuthorization.User
                        });
                    }

                    if (partnerCreationModel.HttpApiIntegration.ServiceToPartnerAuthentication.ApiKeyAuthorization is not null)
                    {
                        // The location mapping maps only HttpHeader to HttpHeader. Every other
                        // request value becomes HttpQueryParameter.
                        httpIntegration.Authorizations.Add(new ApiKeyAuthorization()
                        {
                            ServiceToPartner = true,
                            PartnerToService = false,
                            Key = partnerCreationModel.HttpApiIntegration.ServiceToPartnerAuthentication.ApiKeyAuthorization.Key,
                            KeyName = partnerCreationModel.HttpApiIntegration.ServiceToPartnerAuthentication.ApiKeyAuthorization.KeyName,
                            Location = partnerCreationModel.HttpApiIntegration.ServiceToPartnerAuthentication.ApiKeyAuthorization.Location ==
                                       Requests.ApiKeyLocation.HttpHeader
                                ? Model.ApiKeyLocation.HttpHeader
                                : Model.ApiKeyLocation.HttpQueryParameter
                        });
                    }
                }

                if (partnerCreationModel.HttpApiIntegration.PartnerToServiceAuthentication is not null)
                {
                    if (partnerCreationModel.HttpApiIntegration.PartnerToServiceAuthentication.UsernameAuthorization is not null)
                    {
                        httpIntegration.Authorizations.Add(new UsernameAuthorization
                        {
                            ServiceToPartner = false,
                            PartnerToService = true,
                            Password = partnerCreationModel.HttpApiIntegration.PartnerToServiceAuthentication
                                .UsernameAuthorization.Password,
                            User = partnerCreationModel.HttpApiIntegration.PartnerToServiceAuthentication.UsernameAuthorization.User
                        });
                    }

                    if (partnerCreationModel.HttpApiIntegration.PartnerToServiceAuthentication.ApiKeyAuthorization is not null)
                    {
                        // PartnerToService API keys are what RegisterFlowServer later sends to the
                        // flow server as ApiKey and ApiKeyHeader.
                        httpIntegration.Authorizations.Add(new ApiKeyAuthorization()
                        {
                            ServiceToPartner = false,
                            PartnerToService = true,
                            Key = partnerCreationModel.HttpApiIntegration.PartnerToServiceAuthentication.ApiKeyAuthorization.Key,
                            KeyName = partnerCreationModel.HttpApiIntegration.PartnerToServiceAuthentication.ApiKeyAuthorization.KeyName,
                            Location = partnerCreationModel.HttpApiIntegration.PartnerToServiceAuthentication.ApiKeyAuthorization.Location ==
                                       Requests.ApiKeyLocation.HttpHeader
                                ? Model.ApiKeyLocation.HttpHeader
                                : Model.ApiKeyLocation.HttpQueryParameter
                        });
                    }

                    if (partnerCreationModel.HttpApiIntegration.PartnerToServiceAuthentication.ImplicitAuthorization is not null)
                    {
                        // An implicit authorization carries no data. Its presence in the request
                        // is all that is recorded, and only on the partner-to-service side.
                        httpIntegration.Authorizations.Add(new Model.Implicit());
                    }
                }

                newPartner.IntegrationTypes.Add(httpIntegration);
            }

            // The poll integration always gets exactly one ServiceToPartner username
            // authorization, even if Username and Password are null. Endpoints is not set here,
            // whereas UpdatePartner carries earlier endpoints over explicitly.
            if (partnerCreationModel.HttpPollIntegration is not null)
            {
                newPartner.IntegrationTypes.Add(new HttpPoll()
                {
                    Enabled = partnerCreationModel.HttpPollIntegration.Enabled,
                    RegistrationUrl = partnerCreationModel.HttpPollIntegration.RegistrationEndpoint,
                    Authorizations = new List<PartnerAuthorization>()
                    {
                        new UsernameAuthorization()
                        {
                            User = partnerCreationModel.HttpPollIntegration.Username,
                            Password = partnerCreationModel.HttpPollIntegration.Password,
                            ServiceToPartner = true,
                            PartnerToService = false
                        }
                    }
                });
            }

            // AddAsync returns an affected-row count. Zero or less fails the request before any
            // event is published.
            var numRowsUpdated = await partnerRepository.AddAsync(newPartner, CancellationTokenSource.Token);
            if (numRowsUpdated <= 0)
            {
                throw new GenericPartnerException("Failed to store partner");
            }

            // The partner is reloaded only for the PartnerAddedEvent. The response carries just
            // the new id.
            var p = await partnerRepository.GetByIdAsync(newPartner.Id, CancellationTokenSource.Token);
            eventAggregator.GetEvent<PartnerAddedEvent>().Publish(p, requestContext, "Occurred");
            return new PartnerOperationResponseMessage {Response = new AddPartnerResponse {PartnerId = newPartner.Id}};
        }

        /// <summary>
        /// Implementation of update partner functionality
        /// </summary>
        /// <param name="requestContext">A <see cref="IRequestContext"/> containing information about the context of the current request.</param>
        /// <param name="updatePartnerRequest">The <see cref="UpdatePartnerRequest"/> indicating the partner to update.</param>
        private async Task<PartnerOperationResponseMessage> UpdatePartner(IRequestContext requestContext, UpdatePartnerRequest updatePartnerRequest)
        {
            // Update works on the stored partner, so an unknown id fails before any field is
            // touched.
            var existingPartner = await partnerRepository.GetByIdAsync(updatePartnerRequest.PartnerId, CancellationTokenSource.Token);
            if (existingPartner == null)
            {
                throw new GenericPartnerException("Partner with given Id not found");
            }

            // Scalar fields use patch semantics: a blank Name or a null Version leaves the stored
            // value unchanged, so neither can be cleared through this request.
            if (!string.IsNullOrWhiteSpace(updatePartnerRequest.Name))
            {
                existingPartner.Name = updatePartnerRequest.Name!;
            }

            if (updatePartnerRequest.Version != null)
            {
                existingPartner.Version = updatePartnerRequest.Version;
            }

            // Tags given in the request replace the whole list, and an empty list clears it. A
            // null list keeps the stored tags.
            if (updatePartnerRequest.PartnerTags is not null)
            {
                existingPartner.Tags =
                    updatePartnerRequest.PartnerTags.Select(pt => new Model.PartnerTag {Tag = pt.Tag}).ToList();
            }

            if (updatePartnerRequest.HttpApiIntegration is not null)
            {
                // The HTTP API integration is rebuilt from the request alone. Any base URI or
                // authorization not repeated in the request is dropped when this replaces the
                // stored one.
                var httpIntegration = new Model.HttpApi
                {
                    Enabled = updatePartnerRequest.HttpApiIntegration.Enabled,
                    Authorizations = new List<PartnerAuthorization>()
                };
                httpIntegration.BaseUris = updatePartnerRequest.HttpApiIntegration.BaseUris
                    ?.Select(b => new Model.HttpBaseUri {Enabled = b.Enabled, Uri = b.Uri}).ToList() ?? new List<Model.HttpBaseUri>();

                if (updatePartnerRequest.HttpApiIntegration.ServiceToPartnerAuthentication is not null)
                {
                    if (updatePartnerRequest.HttpApiIntegration.ServiceToPartnerAuthentication.UsernameAuthorization is not null)
                    {
                        httpIntegration.Authorizations.Add(new UsernameAuthorization()
                        {
                            ServiceToPartner = true,
                            PartnerToService = false,
                            Password = updatePartnerRequest.HttpApiIntegration.ServiceToPartnerAuthentication.UsernameAuthorization.Password,
                            User = updatePartnerRequest.HttpApiIntegration.ServiceToPartnerAuthentication.UsernameAuthorization.User
                        });
                    }

                    if (updatePartnerRequest.HttpApiIntegration.ServiceToPartnerAuthentication.ApiKeyAuthorization is not null)
                    {
                        httpIntegration.Authorizations.Add(new ApiKeyAuthorization()
                        {
                            ServiceToPartner = true,
                            PartnerToService = false,
                            Key = updatePartnerRequest.HttpApiIntegration.ServiceToPartnerAuthentication.ApiKeyAuthorization.Key,
                            KeyName = updatePartnerRequest.HttpApiIntegration.ServiceToPartnerAuthentication.ApiKeyAuthorization.KeyName,
                            Location = updatePartnerRequest.HttpApiIntegration.ServiceToPartnerAuthentication.ApiKeyAuthorization.Location ==
                                       Requests.ApiKeyLocation.HttpHeader
                                ? Model.ApiKeyLocation.HttpHeader
                                : Model.ApiKeyLocation.HttpQueryParameter
                        });
                    }
                }

                if (updatePartnerRequest.HttpApiIntegration.PartnerToServiceAuthentication is not null)
                {
                    if (updatePartnerRequest.HttpApiIntegration.PartnerToServiceAuthentication.UsernameAuthorization is not null)
                    {
                        httpIntegration.Authorizations.Add(new UsernameAuthorization()
                        {
                            ServiceToPartner = false,
                            PartnerToService = true,
                            Password = updatePartnerRequest.HttpApiIntegration.PartnerToServiceAuthentication.UsernameAuthorization.Password,
                            User = updatePartnerRequest.HttpApiIntegration.PartnerToServiceAuthentication.UsernameAuthorization.User
                        });
                    }

                    if (updatePartnerRequest.HttpApiIntegration.PartnerToServiceAuthentication.ApiKeyAuthorization is not null)
                    {
                        httpIntegration.Authorizations.Add(new ApiKeyAuthorization()
                        {
                            ServiceToPartner = false,
                            PartnerToService = true,
                            Key = updatePartnerRequest.HttpApiIntegration.PartnerToServiceAuthentication.ApiKeyAuthorization.Key,
                            KeyName = updatePartnerRequest.HttpApiIntegration.PartnerToServiceAuthentication.ApiKeyAuthorization.KeyName,
                            Location = updatePartnerRequest.HttpApiIntegration.PartnerToServiceAuthentication.ApiKeyAuthorization.Location ==
                                       Requests.ApiKeyLocation.HttpHeader
                                ? Model.ApiKeyLocation.HttpHeader
                                : Model.ApiKeyLocation.HttpQueryParameter
                        });
                    }

                    if (updatePartnerRequest.HttpApiIntegration.PartnerToServiceAuthentication.ImplicitAuthorization is not null)
                    {
                        httpIntegration.Authorizations.Add(new Model.Implicit());
                    }
                }

                // A given HTTP API or HTTP poll section replaces the partner's integration of that
                // type, as lookups elsewhere take the first one found.
                existingPartner.IntegrationTypes = existingPartner.IntegrationTypes.Where(i => i is not Model.HttpApi).ToList();
                existingPartner.IntegrationTypes.Add(httpIntegration);
            }

            if (updatePartnerRequest.HttpPollIntegration is not null)
            {
                // The replaced poll hands on the endpoints the partner registered and their settings.
                var replacedPoll = existingPartner.HttpPoll;
                // Filtering out every HttpPoll before adding the new one leaves at most one poll
                // integration. The registration URL and credentials come only from the request.
                // The Endpoints list is the replaced poll's own list object, so the endpoints
                // stored by RegisterFlowServer survive the update.
                existingPartner.IntegrationTypes = existingPartner.IntegrationTypes.Where(i => i is not Model.HttpPoll).ToList();
                existingPartner.IntegrationTypes.Add(new Model.HttpPoll()
                {
                    Enabled = updatePartnerRequest.HttpPollIntegration.Enabled,
                    RegistrationUrl = updatePartnerRequest.HttpPollIntegration.RegistrationEndpoint,
                    Endpoints = replacedPoll?.Endpoints ?? new List<HttpEndpoint>(),
                    Authorizations = new List<PartnerAuthorization>()
                    {
                        new UsernameAuthorization()
                        {
                            User = updatePartnerRequest.HttpPollIntegration.Username,
                            Password = updatePartnerRequest.HttpPollIntegration.Password,
                            ServiceToPartner = true,
                            PartnerToService = false
                        }
                    }
                });
            }

            // The row count is checked before the event, so a failed write publishes no
            // PartnerUpdatedEvent.
            var numRowsUpdated = await partnerRepository.UpdateAsync(existingPartner, CancellationTokenSource.Token);
            if (numRowsUpdated <= 0)
            {
                throw new GenericPartnerException("Failed to update partner");
            }

            var p = await partnerRepository.GetByIdAsync(existingPartner.Id, CancellationTokenSource.Token);
            eventAggregator.GetEvent<PartnerUpdatedEvent>().Publish(p, requestContext, "Occurred");
            // The response only reports Updated = true. The reloaded partner goes to the event,
            // not to the caller.
            return new PartnerOperationResponseMessage {Response = new UpdatePartnerResponse {Updated = true}};
        }

        /// <summary>
        /// Implementation of activate http poll functionality
        /// </summary>
        /// <param name="requestContext">A <see cref="IRequestContext"/> containing information about the context of the current request.</param>
        /// <param name="activateHttpPollRequest">The <see cref="ActivateHttpPollRequest"/> indicating the partner to update.</param>
        private async Task<PartnerOperationResponseMessage> ActivateHttpPoll(IRequestContext requestContext, ActivateHttpPollRequest activateHttpPollRequest)
        {
            // Activation starts from the stored partner, so changes must already be saved through
            // an add or update request.
            var p = await partnerRepository.GetByIdAsync(activateHttpPollRequest.PartnerId, CancellationTokenSource.Token);
            if (p is null)
            {
                throw new GenericPartnerException($"Partner with id '{activateHttpPollRequest.PartnerId}' not found");
            }
            
            // Only an enabled poll with a non-blank RegistrationUrl counts. A disabled poll, or
            // one without a URL, gets the same "no http poll defined" error.
            var httpPoll = p.IntegrationTypes.OfType<HttpPoll>().FirstOrDefault(p => p.Enabled && !String.IsNullOrWhiteSpace(p.RegistrationUrl));
            if (httpPoll == null)
            {
                throw new GenericPartnerException($"Partner '{p.Name}' with id '{activateHttpPollRequest.PartnerId}' has no http poll defined");
            }

            // The tag match is exact and case-sensitive. Only partners tagged FlowServer have a
            // registration routine, and any other partner with a valid poll is rejected here.
            if (p.Tags.Any(p => p.Tag == "FlowServer"))
            {
                // Registration's own HTTP calls receive the worker token. Its save step goes
                // through InternalUpdatePartner with this request context, so activation from a
                // context other than the internal partner fails at that guard after the server
                // call.
                await RegisterFlowServer(p, requestContext, CancellationTokenSource.Token);
            }
            else
            {
                throw new GenericPartnerException($"Partner '{p.Name}' with id '{activateHttpPollRequest.PartnerId}' has no known tag...");
            }

            // We reload the partner to ensure consistency, and generate an event with it for other services to use
            p = await partnerRepository.GetByIdAsync(activateHttpPollRequest.PartnerId, CancellationTokenSource.Token);
            // Unlike the other events, this one wraps the reloaded partner in a PollRegistration
            // object.
            eventAggregator.GetEvent<HttpPollRegisteredEvent>().Publish(new PollRegistration { Partner = p }, requestContext, "Occurred");
                
            return new PartnerOperationResponseMessage {Response = new ActivateHttpPollResponse {ActivationSucceeded = true}};
        }

        /// <summary>
        /// Implementation of deactivate http poll functionality
        /// </summary>
        /// <param name="requestContext">A <see cref="IRequestContext"/> containing information about the context of the current request.</param>
        /// <param name="deactivateHttpPollRequest">The <see cref="DeactivateHttpPollRequest"/> indicating the partner to update.</param>
        private async Task<PartnerOperationResponseMessage> DeactivateHttpPoll(IRequestContext requestContext, DeactivateHttpPollRequest deactivateHttpPollRequest)
        {
            var p = await partnerRepository.GetByIdAsync(deactivateHttpPollRequest.PartnerId, CancellationTokenSource.Token);
            if (p is null)
            {
                throw new GenericPartnerException($"Partner with id '{deactivateHttpPollRequest.PartnerId}' not found");
            }
            
            // The same poll filter as activation, so a poll disabled after registration can no
            // longer be deactivated through this request.
            var httpPoll = p.IntegrationTypes.OfType<HttpPoll>().FirstOrDefault(p => p.Enabled && !String.IsNullOrWhiteSpace(p.RegistrationUrl));
            if (httpPoll == null)
            {
                throw new GenericPartnerException($"Partner '{p.Name}' with id '{deactivateHttpPollRequest.PartnerId}' has no http poll defined");
            }

            if (p.Tags.Any(p => p.Tag == "FlowServer"))
            {
                // Unregistration changes nothing in the repository. The endpoints stored at
                // registration stay on the partner.
                await UnregisterFlowServer(p, CancellationTokenSource.Token);
            }
            else
            {
                throw new GenericPartnerException($"Partner '{p.Name}' with id '{deactivateHttpPollRequest.PartnerId}' has no known tag...");
            }
            
            // The event carries the partner as loaded before the call, not a reloaded copy. It is
            // published only when UnregisterFlowServer returns without throwing.
            eventAggregator.GetEvent<HttpPollUnregisteredEvent>().Publish(p, requestContext, "Occurred");
            
            return new PartnerOperationResponseMessage {Response = new DeactivateHttpPollResponse {DeactivationSucceeded = true}};
        }
        
        /// <summary>
        /// Implementation of delete partner functionality
        /// </summary>
        /// <param name="requestContext">A <see cref="IRequestContext"/> containing information about the context of the current request.</param>
        /// <param name="deletePartnerRequest">The <see cref="DeletePartnerRequest"/> indicating the partner to update.</param>
        private async Task<PartnerOperationResponseMessage> DeletePartner(IRequestContext requestContext, DeletePartnerRequest deletePartnerRequest)
        {
            // The partner is fetched before the delete so that PartnerDeletedEvent can carry its
            // last state. For an unknown id this is null, but the delete count check below stops
            // the request before the event.
            var partnerToDelete = await partnerRepository.GetByIdAsync(deletePartnerRequest.PartnerId, CancellationTokenSource.Token);
            
            var amountDeleted = await partnerRepository.DeleteByIdAsync(deletePartnerRequest.PartnerId, CancellationTokenSource.Token);
            // A count of zero or less covers both an unknown id and a failed delete. Both give the
            // same error.
            if (amountDeleted <= 0)
            {
                throw new GenericPartnerException($"Failed to delete Partner with id '{deletePartnerRequest.PartnerId}'");
            }
            
            eventAggregator.GetEvent<PartnerDeletedEvent>().Publish(partnerToDelete, requestContext, "Occurred");
            
            return new PartnerOperationResponseMessage {Response = new DeletePartnerResponse {Deleted = true}};
        }

        /// <summary>
        /// Registers this connector with a flow server partner. It builds a registration message,
        /// posts it to the Register endpoint, and on success copies the server's name, version,
        /// public key and endpoints onto the partner before saving it through
        /// InternalUpdatePartner. A refusal from the server is only logged. Any exception is logged
        /// and rethrown. Being virtual, a derived worker can replace the whole exchange.
        /// </summary>
        protected virtual async Task RegisterFlowServer(IPartner serverEndpoint, IRequestContext context, CancellationToken cancellationToken)
        {
            try
            {
                var httpEndpoint = serverEndpoint.HttpPoll.Endpoints.WithKind(EndpointKind.Register);
                if (httpEndpoint == null)
                {
                    httpEndpoint = new HttpEndpoint(serverEndpoint, serverEndpoint.HttpPoll.RegistrationUrl.TrimEnd('/') + "/ConnectorServiceRegistration/" + connectorServiceInformation.Id.ToString(), EndpointKind.Register);
                    serverEndpoint.HttpPoll.Endpoints.Add(httpEndpoint);
                }
                var httpClient = httpClientFactory.CreateClient();

                // The server counts as local when the register URL is a loopback address, names
                // this machine, or matches one of this machine's addresses resolved through DNS. A
                // DNS failure throws into the catch below.
                var uri = new Uri(httpEndpoint.Url);
                var flowServerIsLocal = uri.IsLoopback || uri.Host.Equals(Environment.MachineName, StringComparison.InvariantCultureIgnoreCase) ||
                                        Dns.GetHostAddresses(Environment.MachineName).Any(ip => ip.ToString() == uri.Host);
                // EnableHttpApi overrides the address test. True forces local mode and false
                // forces remote mode; any other value keeps the address result. For example, a
                // remote URL with EnableHttpApi true still sends PreferHttpApi true and the
                // endpoint URLs.
                flowServerIsLocal = flowServerIsLocal || connectorServiceInformation.EnableHttpApi == true;
                if (connectorServiceInformation.EnableHttpApi == false)
                {
                    flowServerIsLocal = false;
                }

                // The first enabled base URI of the first HTTP API integration is the address the
                // server is told to call. That integration's Enabled flag is set to match local
                // mode and is saved with the partner only if registration succeeds.
                var baseUri = String.Empty;
                var httpApi = serverEndpoint.IntegrationTypes.OfType<Model.HttpApi>().FirstOrDefault();
                if (httpApi is not null)
                {
                    baseUri = httpApi.BaseUris.FirstOrDefault(h => h.Enabled)?.Uri ?? String.Empty;
                    httpApi.Enabled = flowServerIsLocal;
                }

                baseUri = baseUri?.Trim().TrimEnd('/');

                // connector keys
                var notHiddenConfigurationKeys = GetNotHiddenConfigurationKeys(typeof(TConfig));

                // The five endpoint URLs are filled only in local mode with a non-blank base URI,
                // and are empty strings otherwise. ApiKey and ApiKeyHeader come from the first
                // PartnerToService API key, and are null without an HTTP API integration or such a
                // key. ConfigurationKeys lists only the keys GetNotHiddenConfigurationKeys
                // returns.
                var registrationMessage = new ServiceRegistrationRequestMessage
                {
                    Id = connectorServiceInformation.Id,
                    CorrelationId = EnvironmentService.GuidService.NewGuid(),
                    DisplayName = connectorServiceInformation.DisplayName,
                    Species = connectorServiceInformation.Species,
                    Version = connectorServiceInformation.Version,
                    PreferHttpApi = flowServerIsLocal,
                    MachineName = Environment.MachineName,
                    ApiKey = httpApi?.Authorizations.OfType<ApiKeyAuthorization>()
                        .FirstOrDefault(a => a.PartnerToService)?.Key,
                    ApiKeyHeader = httpApi?.Authorizations.OfType<ApiKeyAuthorization>()
                        .FirstOrDefault(a => a.PartnerToService)?.KeyName,
                    ExecutionEndpoint = flowServerIsLocal && !string.IsNullOrWhiteSpace(baseUri) ? $"{baseUri}/api/execution/{serverEndpoint.Id}" : "",
                    MetadataEndpoint = flowServerIsLocal && !string.IsNullOrWhiteSpace(baseUri) ? $"{baseUri}/api/metadata/{serverEndpoint.Id}" : "",
                    ConfigurationEndpoint =
                        flowServerIsLocal && !string.IsNullOrWhiteSpace(baseUri) ? $"{baseUri}/api/configuration/{serverEndpoint.Id}" : "",
                    MiscellaneousEndpoint =
                        flowServerIsLocal && !string.IsNullOrWhiteSpace(baseUri) ? $"{baseUri}/api/miscellaneous/{serverEndpoint.Id}" : "",
                    DesignEndpoint = flowServerIsLocal && !string.IsNullOrWhiteSpace(baseUri) ? $"{baseUri}/api/relay/{serverEndpoint.Id}" : "",
                    SupportsOutOfProcessManagement = false,
                    IPCNamedPipe = string.Empty,
                    SupportsDesignChannel = true,
                    Description = connectorServiceInformation.Description,
                    ConfigurationKeys = notHiddenConfigurationKeys.Select(k => new RegistrationConfigurationKey
                    {
                        DisplayName = k.DisplayName,
                        Type = k.Type.ToString(),
                        Optional = k.Optional,
                        AllowedValues = k.EnumerationValues,
                        Order = k.Order,
                        DefaultValue = k.DefaultValue,
                        Id = k.Id,
                        ParentId = k.ParentId
                    }).ToList(),
                    CanTestCredentials = connectorServiceInformation.CanTestCredentials,
                    PublicKey = serverEndpoint.PublicKey // this is how we tell the flow server our public key
                };

                // partner specific setting keys
                var partnerSpecificSettings = typeof(TConfig).GetProperties()
                    .Where(p => p.GetCustomAttribute<PartnerSpecificSettingAttribute>() is not null).ToList();
                // Keys whose property also carries PartnerSpecificSettingAttribute get allowed
                // values from the partner specific setting repository, replacing the
                // attribute-derived ones only when the repository returns any. Properties with no
                // key in the message, such as SelectOne or SelectMany ones, are skipped.
                foreach (var partnerSpecific in partnerSpecificSettings)
                {
                    RegistrationConfigurationKey? c = registrationMessage.ConfigurationKeys.FirstOrDefault(c => c.Id == partnerSpecific.GetCustomAttribute<UserConfigurableAttribute>()!.Id);
                    if (c != null)
                    {
                        var allowedValues = await specificSettingRepository.GetAllowedValues(c.Id, CancellationTokenSource.Token);
                        if (allowedValues.Any())
                        {
                            // ToDictionary throws on duplicate keys from the repository. Otherwise
                            // the dictionary is copied into a new list of key and display-name
                            // pairs.
                            c.AllowedValues = new List<KeyValuePair<string, string>>(allowedValues.ToDictionary(d => d.Key, d => d.DisplayName));
                        }
                    }
                }

                // The post uses the caller's cancellationToken. After a non-success status, the
                // partner's stored server key is cleared in memory and the same message is posted
                // once more. Only that second response is examined from here on.
                var response = await httpClient.PostConnectorServiceMessage(httpEndpoint, registrationMessage, cancellationToken: cancellationToken);
                if (!response.IsSuccessStatusCode)
                {
                    serverEndpoint.PartnerPublicKey = ""; // try again, this time with a plain submission of our public key
                    response = await httpClient.PostConnectorServiceMessage(httpEndpoint, registrationMessage, cancellationToken: cancellationToken);
                }

                // A 575 after the retry is read with the partner's private key as an
                // ErrorResponseMessage, and its text becomes a GenericPartnerException. If the
                // body cannot be read, the HTTP error is thrown instead.
                if ((int)response.StatusCode == 575) // this means the server doesn't trust us
                {
                    ErrorResponseMessage? errorResponseMessage = null;
                    try
                    {
                        var s = await response.Content.ReadAsStreamAsync(cancellationToken);
                        errorResponseMessage =
                            ConnectorServiceMessage.DeserializePayloadFromStream<ErrorResponseMessage>(s, serverEndpoint.PrivateKey);
                    }
                    catch
                    {
                        response.EnsureSuccessStatusCode(); // this will always throw, for now
                    }

                    if(errorResponseMessage is not null)
                        throw new GenericPartnerException(errorResponseMessage.Message);

                    errorResponseMessage = null;
                }

                // Any other non-success status, and a 575 whose body read as null, throws here.
                // The outer catch logs it and rethrows.
                response.EnsureSuccessStatusCode();
                var respStream = await response.Content.ReadAsStreamAsync(cancellationToken);
                // The registration answer is read with the partner's private key, the same key
                // passed for the error body.
                var serverRegistrationResponseMessage =
                    ConnectorServiceMessage.DeserializePayloadFromStream<ServiceRegistrationResponseMessage>(respStream, serverEndpoint.PrivateKey);
                // Only a successful answer overwrites version, name and server key and rewrites
                // endpoints. A refusal is logged, nothing is saved, and no exception leaves this
                // method.
                if (serverRegistrationResponseMessage.RegistrationSuccessful)
                {
                    serverEndpoint.Version = serverRegistrationResponseMessage.ServerVersion;
                    serverEndpoint.Name = serverRegistrationResponseMessage.ServerName;
                    serverEndpoint.PartnerPublicKey = serverRegistrationResponseMessage.ServerPublicKey; // save server public key iff registration is successful

                    // design channel
                    var designChannel = string.IsNullOrEmpty(serverRegistrationResponseMessage.DesignRequestEndpoint) == false;
                    if (designChannel == false)
                    {
                        // Each call throws if the server returns a null URL, because
                        // AddOrUpdateEndpoint parses it with the Uri constructor.
                        AddOrUpdateEndpoint(serverEndpoint, serverRegistrationResponseMessage.ConfigurationUpdateRequestEndpoint,
                            EndpointKind.RemoteConfigurationChangeRequest);
                        AddOrUpdateEndpoint(serverEndpoint, serverRegistrationResponseMessage.ConfigurationUpdateResponseEndpoint,
                            EndpointKind.RemoteConfigurationChangeResponse);
                    }
                    else
                    {
                        RemoveEndpointIfExists(serverEndpoint, EndpointKind.RemoteConfigurationChangeRequest);
                        RemoveEndpointIfExists(serverEndpoint, EndpointKind.RemoteConfigurationChangeResponse);
                    }

                    AddOrUpdateEndpoint(serverEndpoint, serverRegistrationResponseMessage.ConfigurationUpdateEndpoint,
                        EndpointKind.ConfigurationChanged);
                    AddOrUpdateEndpoint(serverEndpoint, serverRegistrationResponseMessage.ExecutionRequestEndpoint,
                        EndpointKind.ExecutionRequested);
                    AddOrUpdateEndpoint(serverEndpoint, serverRegistrationResponseMessage.ExecutionResponseEndpoint,
                        EndpointKind.ExecutionResponse);

                    // miscellaneous channel
                    if (designChannel == false)
                    {
                        AddOrUpdateEndpoint(serverEndpoint, serverRegistrationResponseMessage.MiscellaneousRequestEndpoint,
                            EndpointKind.MiscellaneousRequested);
                        AddOrUpdateEndpoint(serverEndpoint, serverRegistrationResponseMessage.MiscellaneousResponseEndpoint,
                            EndpointKind.MiscellaneousResponse);
                    }
                    else
                    {
                        RemoveEndpointIfExists(serverEndpoint, EndpointKind.MiscellaneousRequested);
                        RemoveEndpointIfExists(serverEndpoint, EndpointKind.MiscellaneousResponse);
                    }
                    
                    // unregister
                    AddOrUpdateEndpoint(serverEndpoint, serverRegistrationResponseMessage.UnregisterEndpoint,
                        EndpointKind.Unregister);
                    
                    // metadata channel
                    if (designChannel == false)
                    {
                        AddOrUpdateEndpoint(serverEndpoint, serverRegistrationResponseMessage.MetadataRequestEndpoint,
                            EndpointKind.MetadataRequested);
                        AddOrUpdateEndpoint(serverEndpoint, serverRegistrationResponseMessage.MetadataResponseEndpoint,
                            EndpointKind.MetadataResponse);
                    }
                    else
                    {
                        RemoveEndpointIfExists(serverEndpoint, EndpointKind.MetadataRequested);
                        RemoveEndpointIfExists(serverEndpoint, EndpointKind.MetadataResponse);
                    }
                    
                    // design channel
                    if (designChannel)
                    {
                        AddOrUpdateEndpoint(serverEndpoint, serverRegistrationResponseMessage.DesignRequestEndpoint, EndpointKind.RelayRequested);
                        AddOrUpdateEndpoint(serverEndpoint, serverRegistrationResponseMessage.DesignResponseEndpoint, EndpointKind.RelayResponse);
                    }
                    else
                    {
                        RemoveEndpointIfExists(serverEndpoint, EndpointKind.RelayRequested);
                        RemoveEndpointIfExists(serverEndpoint, EndpointKind.RelayResponse);
                    }

                    // The save goes through the internal update path, which reloads the partner
                    // and publishes PartnerUpdatedEvent. The guard there checks the context passed
                    // in, so this succeeds only for the internal partner's context.
                    await InternalUpdatePartner(context, new InternalUpdatePartnerRequest
                    {
                        Partner = serverEndpoint,
                        PartnerId = serverEndpoint.Id
                    }); // this will update the associated server endpoints
                }
                else
                {
                    Logger.LogError("Registration failed");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown, so ActivateHttpPoll publishes no
                // registration event and the caller sees the failure.
                Logger.LogError(ex, $"Registration failed due to exception");
                throw;
            }
        }
        
        /// <summary>
        /// Sends an unregister message carrying only this connector's id to the Unregister endpoint
        /// stored on the partner's poll. The stored partner is not changed.
        /// </summary>
        private async Task UnregisterFlowServer(IPartner partner, CancellationToken cancellationToken)
        {
            var unregisterEndpoint = partner.HttpPoll!.Endpoints.WithKind(EndpointKind.Unregister);

            var httpClient = httpClientFactory.CreateClient();
            var unregisterMessage = new ServiceUnregisterRequestMessage
            {
                Id = connectorServiceInformation.Id
            };

           var httpResponse = await httpClient.PostConnectorServiceMessage(unregisterEndpoint, unregisterMessage, cancellationToken: cancellationToken);
            // A 500 is read as an ErrorResponseMessage and logged as critical. For
            // ServerDoesntTrustUs the switch breaks and EnsureSuccessStatusCode below throws. Any
            // other code, or a body that cannot be read, throws inside the try and is logged and
            // rethrown, so every 500 ends in an exception.
            if ((int)httpResponse.StatusCode == (int)HttpStatusCode.InternalServerError) // this means the server doesn't trust us
            {
                try
                {
                    var s = await httpResponse.Content.ReadAsStreamAsync(cancellationToken);
                    var errorResponseMessage = ConnectorServiceMessage.DeserializePayloadFromStream<ErrorResponseMessage>(s, partner.PrivateKey);

                    Logger.LogCritical(errorResponseMessage.Message);

                    switch (errorResponseMessage.Code)
                    {
                        case ErrorCode.ServerDoesntTrustUs:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogCritical(ex, $"500 from server. Failed to parse reason for error, hint: {ex.Message}");
                    throw;
                }
            }
            
            // Any other non-success status throws here, without a message-level reason.
            httpResponse.EnsureSuccessStatusCode();

            var respStream = await httpResponse.Content.ReadAsStreamAsync(cancellationToken);
            // Even with a success status, the message itself must report UnregistrationSuccessful.
            // Otherwise the error is logged and a GenericPartnerException is thrown.
            var unregistrationResponse = ConnectorServiceMessage.DeserializePayloadFromStream<ServiceUnregistrationResponse>(respStream, partner.PrivateKey);
            if (!unregistrationResponse.UnregistrationSuccessful)
            {
                Logger.LogError("Failed to unregister service");
                throw new GenericPartnerException("Failed to unregister service");
            }
        }
        
        /// <summary>
        /// Sets the URL of the endpoint of the given kind on the partner's first HttpPoll, creating
        /// the endpoint if it is absent. Throws when the partner has no HttpPoll integration.
        /// </summary>
        protected static void AddOrUpdateEndpoint(IPartner serverEndpoint, string url, EndpointKind endpointKind)
        {
            var endpoint = serverEndpoint.IntegrationTypes.OfType<HttpPoll>().FirstOrDefault();
            if (endpoint == null)
            {
                throw new GenericPartnerException($"Partner {serverEndpoint.Name} does not have a http poll integration");
            }
            
            var epMatch = endpoint.Endpoints.FirstOrDefault(ep => ep.EndpointKind == endpointKind);
            if (epMatch == null)
            {
                // The new endpoint first gets the raw URL. The steps below replace it with the
                // resolved form.
                epMatch = new HttpEndpoint(serverEndpoint, url, endpointKind);
                endpoint.Endpoints.Add(epMatch);
            }

            var epUri = new Uri(url, UriKind.RelativeOrAbsolute);
            if (!epUri.IsAbsoluteUri)
            {
                epUri = new Uri(endpoint.RegistrationUrl.TrimEnd('/') + "/" + url.TrimStart('/'));
            }

            epMatch.Url = epUri.ToString();
        }

        /// <summary>
        /// Removes the first endpoint of the given kind from the first HttpPoll. A partner with no
        /// poll, or with no such endpoint, is left unchanged. Only one match is removed per call.
        /// </summary>
        protected static void RemoveEndpointIfExists(IPartner serverEndpoint, EndpointKind endpointKind)
        {
            var endpoint = serverEndpoint.IntegrationTypes.OfType<HttpPoll>().FirstOrDefault();
            if (endpoint == null)
            {
                return;
            }

            var epMatch = endpoint.Endpoints.FirstOrDefault(ep => ep.EndpointKind == endpointKind);
            if (epMatch != null)
            {
                endpoint.Endpoints.Remove(epMatch);
            }
        }

        /// <summary>
        /// Builds the advertised configuration keys from the type's properties marked
        /// UserConfigurable, sorted by the attribute's Order. SelectOne and SelectMany properties
        /// are left out. JsonObject properties are followed by the keys of their property type. The
        /// type must derive from ConnectorConfigurationBase; the base class itself, or any other
        /// type, throws.
        /// </summary>
        public static List<ConnectorConfigurationKey> GetNotHiddenConfigurationKeys(Type t)
        {
            if (!t.IsSubclassOf(typeof(ConnectorConfigurationBase)))
            {
                throw new Exception("Invalid configuration class");
            }

            var keys = new List<ConnectorConfigurationKey>();
            // OrderBy is stable, so properties with equal Order keep the order GetProperties
            // returned.
            var configurableProperties = t.GetProperties().Where(p => p.GetCustomAttribute<UserConfigurableAttribute>() is not null)
                .OrderBy(p => p.GetCustomAttributes<UserConfigurableAttribute>().First().Order);
            foreach (var property in configurableProperties)
            {
                // A property without ConfigurationDataTypeAttribute is treated as Text.
                var dataType = ConnectorConfigurationKey.DataType.Text;
                var attribute = property.GetCustomAttribute<ConfigurationDataTypeAttribute>();
                if (attribute != null)
                {
                    dataType = attribute.DataType;
                }

                var t2 = dataType;
                // SelectOne and SelectMany properties produce no key at all, so the
                // partner-specific loop in RegisterFlowServer finds nothing for them.
                if (t2 != ConnectorConfigurationKey.DataType.SelectOne && t2 != ConnectorConfigurationKey.DataType.SelectMany)
                {
                    // The display name falls back to the property name. The default value is the
                    // DefaultValueAttribute's value as a string, so [DefaultValue(30)] gives "30",
                    // and an empty string when the attribute is missing.
                    var displayName = property.GetCustomAttribute<UserConfigurableAttribute>()!.DisplayName ?? property.Name;
                    var optional = property.GetCustomAttribute<UserConfigurableAttribute>()!.IsOptional;
                    var order = property.GetCustomAttribute<UserConfigurableAttribute>()!.Order;
                    var defaultValue = property.GetCustomAttribute<DefaultValueAttribute>()?.Value?.ToString() ?? string.Empty;
                    var id = property.GetCustomAttribute<UserConfigurableAttribute>()!.Id;

                    var ev = new List<KeyValuePair<string, string>>();
                    var allowedValueAttributes = property.GetCustomAttributes<AllowedValueAttribute>().ToList();
                    if (allowedValueAttributes.Any())
                    {
                        ev.AddRange(allowedValueAttributes.Select(allowedValueAttribute =>
                            new KeyValuePair<string, string>(allowedValueAttribute.Key, allowedValueAttribute.DisplayName)));
                    }

                    // Any AllowedValueAttribute makes this an enumeration key built with the list
                    // overload of the constructor. Otherwise the data type is passed.
                    if (ev.Any())
                    {
                        keys.Add(new ConnectorConfigurationKey(id, displayName, ev, optional)
                        {
                            Order = order, DefaultValue = defaultValue
                        });
                    }
                    else
                    {
                        keys.Add(new ConnectorConfigurationKey(id, displayName, dataType, optional)
                        {
                            Order = order, DefaultValue = defaultValue
                        });
                    }

                    // The property's own type is searched recursively, so it too must derive from
                    // ConnectorConfigurationBase. Each returned key gets this property's id as
                    // ParentId and is appended right after the parent key.
                    if (dataType == ConnectorConfigurationKey.DataType.JsonObject)
                    {
                        var members = GetNotHiddenConfigurationKeys(property.PropertyType);
                        foreach (var key in members)
                        {
                            key.ParentId = id;
                        }

                        keys.AddRange(members);
                    }
                }
            }

            return keys;
        }
    }
}
