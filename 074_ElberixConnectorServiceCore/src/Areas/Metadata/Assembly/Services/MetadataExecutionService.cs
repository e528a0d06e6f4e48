/*
 * Answers connector metadata requests taken from a metadata queue by reflecting over the assembly
 * that defines TConfig, or over another assembly named in the request. The outer generic service's
 * CreateNewWorker hands its dependencies, its cancellation token and itself, as worker manager, to
 * a nested queue worker. The worker first checks that the requested connector's configuration
 * exists. It then dispatches on the request type: root containers, child containers, operations,
 * parameters, or a Base64 DataContract-wrapped request that is unpacked, handled recursively and
 * wrapped again. Results are sorted by Order and then display name, and stamped with the request's
 * correlation id and the current UTC time.
 */
using System.Runtime.Serialization;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.ApiConnector.Shared.Metadata;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.ApiConnector.Shared.Metadata.Requests;
using Elberix.Connector.ApiConnector.Shared.Metadata.Responses;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Service.Core.Areas.Metadata.Exceptions;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Shared;
using Elberix.EventAggregator;
using OperationMetadata = Elberix.Connector.ApiConnector.Shared.Metadata.Model.OperationMetadata;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Assembly.Services
{
    /// <summary>
    /// Execution service for metadata requests, generic over the connector configuration type;
    /// typeof(TConfig).Assembly is the default assembly searched for containers, operations and
    /// parameters.
    /// </summary>
    [LoggingCategory(LoggingCategoryKey)]
    public class MetadataExecutionService<TConfig> : ExecutionServiceBase, IMetadataExecutionService

        where TConfig : CoreConnectorConfigurationBase, new()

    {
        #region Properties

        public override string Name => "Metadata Execution";

        public override string LoggingCategory => LoggingCategoryKey;

        #endregion Properties

        #region Fields

        /// <summary>
        /// The same constant feeds both the LoggingCategory attribute on the class and the
        /// LoggingCategory property, so the two cannot drift apart.
        /// </summary>
        public const string LoggingCategoryKey = "MetadataExecutionService";
        private readonly IConfigurationRepository<TConfig> configurationRepository;

        /// <summary>
        /// Reflection-based metadata provider that lists containers, operations and parameters and
        /// resolves methods; shared by the service and every worker it creates.
        /// </summary>
        private readonly IAssemblyOperationMetadataService<TConfig, AssemblyContainer, AssemblyMethodMetadata>
            assemblyOperationMetadataService;

        /// <summary>
        /// Kept here to hand to each new worker, in addition to being passed to the base class as
        /// its queue service.
        /// </summary>
        private readonly IMetadataQueueService metadataQueueService;
        /// <summary>
        /// Supplies the known types every DataContractSerializer in the worker needs in order to
        /// handle derived request, container and operation types.
        /// </summary>
        private readonly IKnownTypeRepository knownTypeRepository;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Only stores dependencies; the queue service, logger, event aggregator, environment and
        /// scaling settings are handed to ExecutionServiceBase.
        /// </summary>
        public MetadataExecutionService(
            IConfigurationRepository<TConfig> configurationRepository,
            IEventAggregator eventAggregator,
            IAssemblyOperationMetadataService<TConfig, AssemblyContainer, AssemblyMethodMetadata>
                assemblyOperationMetadataService,
            IMetadataQueueService metadataQueueService,
            IKnownTypeRepository knownTypeRepository,
            IEnvironmentService environmentService,
            IScalingSettingsRepository scalingSettingsRepository,
            ILogger<MetadataExecutionService<TConfig>> logger) : base(metadataQueueService, logger,
            eventAggregator, environmentService, scalingSettingsRepository)
        {
            this.configurationRepository = configurationRepository;
            this.assemblyOperationMetadataService = assemblyOperationMetadataService;
            this.metadataQueueService = metadataQueueService;
            this.knownTypeRepository = knownTypeRepository;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Builds a fresh worker from the service's dependencies plus the base class's
        /// CancellationToken, Logger, EnvironmentService and EventAggregator, and passes this
        /// service as the worker's IWorkerManager; the base class decides when this is called.
        /// </summary>
        protected override IWorker CreateNewWorker()
        {
            return new MetadataExecutionWorker(configurationRepository,
                metadataQueueService,
                assemblyOperationMetadataService,
                knownTypeRepository,
                EnvironmentService,
                CancellationToken,
                Logger,
                this,
                EventAggregator);
        }

        #endregion Methods

        #region Nested

        /// <summary>
        /// Queue worker that reads MetadataRequestQueueItem entries and produces
        /// MetadataResponseMessage results; it overrides ValidateInput and InternalDoJob, whose
        /// call order is set by QueueWorkerBase.
        /// </summary>
        private sealed class MetadataExecutionWorker : QueueWorkerBase<MetadataRequestQueueItem,
            MetadataResponseQueueItem, MetadataRequestMessage,
            MetadataResponseMessage>
        {
            #region Fields

            private readonly IConfigurationRepository<TConfig> configurationRepository;

            private readonly IAssemblyOperationMetadataService<TConfig, AssemblyContainer, AssemblyMethodMetadata>
                assemblyOperationMetadataService;

            private readonly IKnownTypeRepository knownTypeRepository;

            #endregion Fields

            #region Constructors

            public MetadataExecutionWorker(IConfigurationRepository<TConfig> configurationRepository,
                IMetadataQueueService queueService,
                IAssemblyOperationMetadataService<TConfig, AssemblyContainer, AssemblyMethodMetadata>
                    assemblyOperationMetadataService,
                IKnownTypeRepository knownTypeRepository,
                IEnvironmentService environmentService, CancellationToken cancellationToken,
                ILogger logger
                , IWorkerManager manager, IEventAggregator eventAggregator) : base(queueService, manager,
                environmentService, logger,
                eventAggregator, cancellationToken)
            {
                this.configurationRepository = configurationRepository;
                this.assemblyOperationMetadataService = assemblyOperationMetadataService;
                this.knownTypeRepository = knownTypeRepository;
            }

            #endregion Constructors

            #region Methods

            /// <summary>
            /// Adds a connector-existence check to whatever the base validation already found, so
            /// any error list from the base is kept and extended.
            /// </summary>
            protected override async Task<MessageValidationResults> ValidateInput(MetadataRequestQueueItem request,
                CancellationToken cancellationToken)
            {
                var validationResults = await base.ValidateInput(request, cancellationToken);
                // The configuration is loaded here only to see whether it exists;
                // GetOperationResponse loads it again when it actually needs it.
                var connectorConfig = await configurationRepository.GetConfigurationByIdAsync(
                    request.Message.ConnectorId,
                    request.RequestContext, cancellationToken);
                // A missing configuration is reported as a validation error message rather than as
                // an exception.
                if (connectorConfig == null)
                {
                    validationResults.ErrorMessages.Add(
                        $"Metadata for unknown connector with id '{request.Message.ConnectorId}' requested");
                }

                return validationResults;
            }

            /// <summary>
            /// Dispatches on the runtime type of metadataRequest.Request; each branch builds a
            /// complete response envelope, and the unsupported full-API and unknown cases return
            /// null after a critical log.
            /// </summary>
            protected override async Task<MetadataResponseMessage?> InternalDoJob(
                MetadataRequestMessage metadataRequest, IRequestContext requestContext,
                CancellationToken cancellationToken)
            {
                Logger.LogInformation(requestContext, "Request for metadata");
                MetadataResponseMessage? metadataResponseMessage;
                // A wrapped request carries an entire MetadataRequestMessage serialized as
                // DataContract XML and then Base64-encoded in WrappedMetadataRequest.Request.
                if (metadataRequest.Request is WrappedMetadataRequest wrappedRequest)
                {
                    // The known types let the serializer rebuild derived request types, such as
                    // GetOperationsRequest, inside the inner message.
                    var requestDataContractSerializer = new
                        DataContractSerializer(typeof(MetadataRequestMessage), knownTypeRepository.KnownTypes);
                    await using var requestMemoryStream =
                        new MemoryStream(Convert.FromBase64String(wrappedRequest.Request));

                    var metadataRequestMessage =
                        requestDataContractSerializer.ReadObject(requestMemoryStream) as MetadataRequestMessage;
                    // The inner message goes back through this same method, so it is dispatched
                    // like any other request; an inner message that is itself wrapped recurses
                    // once more.
                    var wrappedMetadataResponse =
                        await InternalDoJob(metadataRequestMessage!, requestContext, cancellationToken);
                    // The response is encoded the same way the request arrived: DataContract XML
                    // with the same known types, then Base64.
                    var responseDataContractSerializer =
                        new DataContractSerializer(typeof(MetadataResponseMessage),
                            knownTypeRepository.KnownTypes);
                    await using var responseMemoryStream = new MemoryStream();
                    responseDataContractSerializer.WriteObject(responseMemoryStream,
                        wrappedMetadataResponse);
                    var serialized = System.Convert.ToBase64String(responseMemoryStream.ToArray());
                    // The outer envelope takes the outer request's correlation id and sets no
                    // ResponseType; the real response type is only inside the wrapped payload.
                    metadataResponseMessage = new MetadataResponseMessage()
                    {
                        CorrelationId = metadataRequest.CorrelationId,
                        CreationTime = EnvironmentService.DateTimeService.UtcNow,
                        Response = new WrappedMetadataResponse() { WrappedResponse = serialized }
                    };
                }
                else if (metadataRequest.Request is GetRootNodesRequest)
                {
                    metadataResponseMessage = GetRootNodesResponse(metadataRequest);
                }
                else if (metadataRequest.Request is GetChildContainersRequest childContainersRequest)
                {
                    metadataResponseMessage = GetChildNodesResponse(childContainersRequest, metadataRequest);
                }
                else if (metadataRequest.Request is GetOperationsRequest getOperationsRequest)
                {
                    metadataResponseMessage =
                        await GetOperationResponse(getOperationsRequest, metadataRequest, requestContext);
                }
                else if (metadataRequest.Request is GetParametersRequest getParametersRequest)
                {
                    metadataResponseMessage = GetParametersResponse(getParametersRequest, metadataRequest);
                }
                else if (metadataRequest.Request is GetFullApiRequest)
                {
                    // Full-API requests are recognized but not served: the caller gets null, not
                    // an exception.
                    Logger.LogCritical(requestContext.CorrelationId,
                        "Request for full API, not supported/implemented");
                    return null;
                }
                else
                {
                    Logger.LogCritical(requestContext.CorrelationId,
                        "Unknown metadata request");
                    return null;
                }

                // Overwrites the correlation id with that of the request actually received, so
                // wrapped and unwrapped responses both echo the outer request's id.
                metadataResponseMessage.CorrelationId = metadataRequest.CorrelationId;
                return metadataResponseMessage;
            }

            /// <summary>
            /// Root containers always come from the TConfig assembly; nothing in the request
            /// chooses the assembly for this call.
            /// </summary>
            private MetadataResponseMessage GetRootNodesResponse(MetadataRequestMessage metadataRequest)
            {
                var rootAssembly = typeof(TConfig).Assembly;
                var rootContainers =
                    this.assemblyOperationMetadataService.ListRootContainers(rootAssembly, null);
                var getRootNodesResponse = new GetRootNodesResponse()
                {
                    Containers = rootContainers.ToList<OperationContainer>()
                };
                // The inner response and the envelope carry the same correlation id.
                getRootNodesResponse.CorrelationId =
                    metadataRequest.CorrelationId;
                return new MetadataResponseMessage()
                {
                    CorrelationId = metadataRequest.CorrelationId,
                    ResponseType = MetadataType.RootNodes,
                    Response = getRootNodesResponse,
                    CreationTime = EnvironmentService.DateTimeService.UtcNow
                };
            }

            /// <summary>
            /// Resolves the requested container to a System.Type and returns its child containers,
            /// each linked to the container's parent chain.
            /// </summary>
            private MetadataResponseMessage GetChildNodesResponse(
                GetChildContainersRequest childContainersRequest, MetadataRequestMessage metadataRequest)
            {
                // The incoming OperationContainer is converted to AssemblyContainer to reach its
                // AssemblyName, which the plain container type does not expose here.
                var childContainer =
                    ConvertContainer<AssemblyContainer>(childContainersRequest.OperationContainer,
                        knownTypeRepository);

                // An empty or null AssemblyName means the TConfig assembly; otherwise the named
                // assembly is loaded by its name.
                var childAssembly = string.IsNullOrEmpty(childContainer.AssemblyName)
                    ? typeof(TConfig).Assembly
                    : System.Reflection.Assembly.Load(childContainer.AssemblyName);

                // The lookup uses the Name of the container as received in the request;
                // Assembly.GetType expects a namespace-qualified type name and returns null when
                // no type matches.
                var childType =
                    childAssembly.GetType(childContainersRequest
                        .OperationContainer.Name);

                var childContainers =
                    this.assemblyOperationMetadataService.ListOperationContainers(childType,
                        null);
                var parentNodes =
                    assemblyOperationMetadataService.PopulateParentContainers(childType);
                // Sorted by Order and then DisplayName; for example, (2, "Alpha"), (1, "Zeta") and
                // (1, "Beta") come out as Beta, Zeta, Alpha.
                var orderedContainers = childContainers.OrderBy(container => container.Order)
                    .ThenBy(container => container.DisplayName).ToList<OperationContainer>();
                // Every child receives the same parentNodes value computed once for the requested
                // type.
                orderedContainers.ForEach(n => n.ParentContainer = parentNodes);
                var getChildContainersResponse = new GetChildContainersResponse()
                    { Containers = orderedContainers };
                getChildContainersResponse.CorrelationId =
                    metadataRequest.CorrelationId;
                return new MetadataResponseMessage()
                {
                    CorrelationId = metadataRequest.CorrelationId,
                    ResponseType = MetadataType.ChildNodes,
                    Response = getChildContainersResponse,
                    CreationTime = EnvironmentService.DateTimeService.UtcNow
                };
            }

            /// <summary>
            /// Resolves the container type either from a full OperationContainer or from a GUID
            /// identifier, then lists that type's operations for the request's connector.
            /// </summary>
            private async Task<MetadataResponseMessage> GetOperationResponse(GetOperationsRequest getOperationsRequest,
                MetadataRequestMessage metadataRequest, IRequestContext requestContext)
            {
                System.Type operationType;
                // A supplied OperationContainer takes precedence; ContainerIdentifier is used only
                // when no container object was sent.
                if (getOperationsRequest.OperationContainer == null)
                {
                    if (!string.IsNullOrWhiteSpace(getOperationsRequest.ContainerIdentifier))
                    {
                        if (Guid.TryParse(getOperationsRequest.ContainerIdentifier, out Guid containerId))
                        {
                            // Identifier lookups search only the TConfig assembly, never an
                            // assembly named elsewhere in the request.
                            var assemblyTypes = typeof(TConfig).Assembly.GetTypes();
                            operationType = assemblyTypes.FirstOrDefault(t =>
                            {
                                var containerAttribute = System.Reflection.CustomAttributeExtensions
                                    .GetCustomAttribute<
                                        ContainerAttribute>(t);
                                if (containerAttribute == null)
                                {
                                    return false;
                                }

                                // Types without a ContainerAttribute never match; if several types
                                // share the Id, the first one in GetTypes order wins.
                                return containerAttribute.Id == containerId;
                            });
                            if (operationType == null)
                            {
                                throw new GenericMetadataException(
                                    "Failed to find container with id '" + getOperationsRequest.ContainerIdentifier +
                                    "' in assembly '" +
                                    typeof(TConfig).Assembly.FullName + "'");
                            }
                        }
                        else
                        {
                            // An identifier that is not a GUID, such as "orders", ends the request
                            // with this exception instead of falling back to a name search.
                            throw new GenericMetadataException("Failed to find container with id '" +
                                                               getOperationsRequest.ContainerIdentifier +
                                                               "' it needs to be a GUID");
                        }
                    }
                    else
                    {
                        // Reached when neither a container object nor a non-blank identifier was
                        // given.
                        throw new GenericMetadataException(
                            "Invalid request for operations, no container node provided");
                    }
                }
                else

                {
                    var childContainer =
                        ConvertContainer<AssemblyContainer>(getOperationsRequest.OperationContainer,
                            knownTypeRepository);

                    var childAssembly = string.IsNullOrEmpty(childContainer.AssemblyName)
                        ? typeof(TConfig).Assembly
                        : System.Reflection.Assembly.Load(childContainer.AssemblyName);

                    operationType =
                        childAssembly.GetType(getOperationsRequest
                            .OperationContainer.Name);
                }

                // The configuration is passed to ListOperations together with the
                // IncludeDisabledOperations flag; this call uses the request context's
                // cancellation token rather than the method's caller.
                var connectorConfig = await configurationRepository.GetConfigurationByIdAsync(metadataRequest.ConnectorId,
                    requestContext, requestContext.CancellationToken);

                var operations = this.assemblyOperationMetadataService
                    .ListOperations(connectorConfig, operationType,
                        getOperationsRequest.IncludeDisabledOperations,
                        null, null).ToList();
                var parentNodes = assemblyOperationMetadataService.PopulateParentContainers(operationType);
                // All operations share one parent chain, computed once for operationType.
                operations.ForEach(n => n.ParentNodes = parentNodes);
                // Same ordering rule as the child containers: Order first, DisplayName as the
                // tie-breaker.
                var getOperationsResponse = new GetOperationsResponse()
                {
                    Operations = operations.OrderBy(operation => operation.Order)
                        .ThenBy(operation => operation.DisplayName).ToList<OperationMetadata>()
                };
                getOperationsResponse.CorrelationId =
                    metadataRequest.CorrelationId;
                return new MetadataResponseMessage()
                {
                    CorrelationId = metadataRequest.CorrelationId,
                    ResponseType = MetadataType.Operations,
                    Response = getOperationsResponse,
                    CreationTime = EnvironmentService.DateTimeService.UtcNow
                };
            }

            /// <summary>
            /// Resolves the target method either from a full OperationMetadata or from an
            /// OperationAttribute id, then returns its input parameters followed by its output
            /// parameters.
            /// </summary>
            private MetadataResponseMessage GetParametersResponse(
                GetParametersRequest request,
                MetadataRequestMessage metadataRequest)
            {
                System.Reflection.MethodInfo methodInfo;
                if (request.OperationMetadata == null)
                {
                    if (!string.IsNullOrWhiteSpace(request.OperationIdentifier))
                    {
                        // Identifier lookups scan the public methods that GetMethods() returns for
                        // every type in the TConfig assembly.
                        var assemblyTypes = typeof(TConfig).Assembly.GetTypes().ToList();
                        // Methods without an OperationAttribute give a null Id and cannot equal a
                        // non-blank identifier; the first method found with an equal Id is used.
                        methodInfo = assemblyTypes.SelectMany(x => x.GetMethods()).FirstOrDefault(m =>
                            System.Reflection.CustomAttributeExtensions
                                .GetCustomAttribute<OperationAttribute>(m)?.Id == request.OperationIdentifier);
                        if (methodInfo == null)
                        {
                            throw new GenericMetadataException("Failed to find operation with id '" +
                                                               request.OperationIdentifier +
                                                               "' in assembly '" +
                                                               typeof(TConfig).Assembly.FullName + "'");
                        }
                    }
                    else
                    {
                        throw new GenericMetadataException(
                            "Invalid request for operations, no container node provided");
                    }
                }
                else
                {
                    // Converting to AssemblyMethodMetadata exposes the AssemblyName and the data
                    // FindMethod needs to locate the method.
                    var metadata = ConvertOperation<AssemblyMethodMetadata>(
                        request.OperationMetadata, this.knownTypeRepository);
                    // The same assembly rule as for containers: an empty name means the TConfig
                    // assembly, otherwise Assembly.Load by name.
                    var assembly = string.IsNullOrEmpty(metadata.AssemblyName)
                        ? typeof(TConfig).Assembly
                        : System.Reflection.Assembly.Load(metadata.AssemblyName);

                    methodInfo = assemblyOperationMetadataService.FindMethod(assembly, metadata);
                }


                // Inputs are sorted by Order, then mandatory before optional (descending on a bool
                // puts true first), then DisplayName; for example, (0, "c"), (1, mandatory "b")
                // and (1, optional "a") give c, b, a.
                var inputParametersGroup
                    = assemblyOperationMetadataService.ListInputParameters(methodInfo).OrderBy(
                            i => i.Order)
                        .ThenByDescending(i => i.IsMandatory).ThenBy(i => i.DisplayName);
                var outputParametersGroup
                    = assemblyOperationMetadataService.ListOutputParameters(methodInfo).OrderBy(i => i.Order)
                        .ThenBy(i => i.DisplayName);
                // Inputs stay ahead of outputs in the list; Union drops any output already present
                // among the inputs under default equality.
                var getParametersResponse =
                    new GetParametersResponse()
                    {
                        Parameters = inputParametersGroup.ToList<ParameterMetadata>()
                            .Union(outputParametersGroup.ToList<ParameterMetadata>()).ToList(),
                    };
                getParametersResponse.CorrelationId = metadataRequest.CorrelationId;
                return new MetadataResponseMessage()
                {
                    CorrelationId = metadataRequest.CorrelationId,
                    ResponseType = MetadataType.Parameters,
                    Response = getParametersResponse,
                    CreationTime = EnvironmentService.DateTimeService.UtcNow
                };
            }

            /// <summary>
            /// Converts a container into TC by writing it with a TC serializer and reading the XML
            /// back, so a data-contract-compatible type can be obtained without copying members by
            /// hand.
            /// </summary>
            private static TC ConvertContainer<TC>(OperationContainer container,
                IKnownTypeRepository knownTypeRepository) where TC : class
            {
                var serializer =
                    new DataContractSerializer(typeof(TC), knownTypeRepository.KnownTypes);
                using var memoryStream = new MemoryStream();
                serializer.WriteObject(memoryStream, container);
                // Rewinding is required because WriteObject leaves the stream at its end, where
                // ReadObject would find nothing to read.
                memoryStream.Position = 0;
                // The as cast returns null when the object read back is not a TC.
                return serializer.ReadObject(memoryStream) as TC;
            }

            /// <summary>
            /// The same serialize-and-read-back conversion as ConvertContainer, applied to
            /// operation metadata.
            /// </summary>
            private static TC ConvertOperation<TC>(OperationMetadata operation,
                IKnownTypeRepository knownTypeRepository) where TC : class
            {
                var serializer =
                    new DataContractSerializer(typeof(TC), knownTypeRepository.KnownTypes);
                using var memoryStream = new MemoryStream();
                serializer.WriteObject(memoryStream, operation);
                memoryStream.Position = 0;
                return serializer.ReadObject(memoryStream) as TC;
            }

            #endregion Methods
        }

        #endregion Nested
    }
}
