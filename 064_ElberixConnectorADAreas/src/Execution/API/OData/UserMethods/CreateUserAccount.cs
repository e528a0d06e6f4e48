/*
 * Exposes one OData action over HTTP POST that runs the Active Directory user-creation operation
 * through the synchronous execution queue and turns its outcome into an HTTP response. Action
 * works in a fixed order: it validates the bound parameters, refuses work while the queue is not
 * accepting messages, and resolves the partner from the caller's claims. It then resolves the
 * connector configuration by id or by name, checks the operation is available on it, and queues a
 * request and waits. AddToModelBuilder declares the matching action signature in the OData model,
 * and its parameter names are the keys Action reads from ODataActionParameters.
 */
namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods
{
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.ModelBinding;
    using Microsoft.AspNetCore.OData.Formatter;
    using Microsoft.AspNetCore.OData.Routing.Controllers;
    using Microsoft.OData;
    using Microsoft.OData.ModelBuilder;
    using Elberix.Connector.AD.Areas.Configuration.Model;
    using static Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations.UsersV2;
    using Elberix.Connector.ApiConnector.Shared.DesignTime;
    using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
    using Elberix.Connector.Service.Core;
    using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
    using Elberix.Connector.Service.Core.Areas.Execution.Model;
    using Elberix.Connector.Service.Core.Areas.Execution.Services;
    using Elberix.Connector.Service.Core.Areas.Metadata.Services;
    using Elberix.Connector.Service.Core.Areas.Partner.Model;
    using Elberix.Connector.Service.Core.Areas.Partner.Services;
    using Elberix.Connector.Service.Core.Areas.Queue.Model;
    using Elberix.Connector.Service.Core.Areas.Queue.Services;
    using Elberix.Connector.Service.Core.Areas.Runtime;
    using Elberix.Connector.Shared.DesignTime.Model;
    using Elberix.Connector.Shared.Execution;
    using System.ComponentModel.DataAnnotations;
    using System.Text.Json;
    using System.Text.Json.Nodes;

    [Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
    [Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
    public class CreateUserAccount : ODataController
    {
        #region Properties

        /// <summary>
        /// Services injected through the constructor and only read afterwards; the controller keeps
        /// no per-request state in fields.
        /// </summary>
        private IExecutionQueueService queue;
        private IPartnerManagementQueueService partnerQueue;
        private IKnownTypeRepository knownTypeRepository;
        private IRequestContextFactory requestContextFactory;
        private IMetadataAvailabilityService<ADConnectorConfiguration> availabilityService;
        private IConfigurationRepository<ADConnectorConfiguration> configurationRepository;

        #endregion

        #region Constructor

        public CreateUserAccount(IExecutionQueueService executionQueueService,
                                 IPartnerManagementQueueService partnerManagementQueueService,
                                 IKnownTypeRepository knownTypeRepository,
                                 IRequestContextFactory requestContextFactory,
                                 IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService,
                                 IConfigurationRepository<ADConnectorConfiguration> configurationRepository)
        {
            queue = executionQueueService;
            partnerQueue = partnerManagementQueueService;
            this.knownTypeRepository = knownTypeRepository;
            this.requestContextFactory = requestContextFactory;
            availabilityService = metadataAvailabilityService;
            this.configurationRepository = configurationRepository;
        }

        #endregion

        #region Methods

        /// <summary>
        /// CreateUserAccount
        /// </summary>
        [HttpPost("api/UserMethods.svc/CreateUserAccount")]
        public async Task<IActionResult> Action(
            ODataActionParameters actionParameters,
            CancellationToken cancellationToken)
        {
            // The catch at the end turns any exception in this block into a 400 with CS-Generic,
            // so failures here become 400 unless they take one of the explicit 400, 403 or 503
            // returns.
            try
            {
                // Binding errors from every model state key are flattened into one detail per
                // error, each with an empty code. A detail uses the exception message when binding
                // threw and the plain error message otherwise.
                if (!ModelState.IsValid)
                {
                    List<ODataErrorDetail> errors = new();

                    foreach ((string key, ModelStateEntry modelState) in ModelState)
                    {
                        errors.AddRange(
                            modelState.Errors.Select(
                                er => new ODataErrorDetail
                                {
                                    ErrorCode = "",
                                    Message = er.Exception?.Message ?? er.ErrorMessage
                                }
                            )
                        );
                    }

                    return BadRequest(
                        new ODataError
                        {
                            Message = "Invalid input",
                            ErrorCode = "CS-InvalidInput",
                            Details = errors
                        }
                    );
                }

                // Checked before the partner and configuration lookups, so a queue that is not
                // accepting messages turns the call away with 503 before any of that work.
                QueueStatus qStatus = queue.GetQueueStatus();

                if (!qStatus.AcceptsMessages)
                {
                    // Retry-After counts seconds, so clients are told to retry after five seconds.
                    Response.Headers.RetryAfter = "5";

                    return StatusCode(
                        503,
                        new ODataError
                        {
                            ErrorCode = "CS-Busy",
                            Message = qStatus.StatusMessage
                        }
                    );
                }

                // A missing connectorConfiguration key makes the dictionary indexer throw, which
                // the catch turns into a 400.
                var connectorConfiguration = (string)actionParameters["connectorConfiguration"];

                // First throws when the caller has no Partner claim, and Guid.Parse throws when
                // its value is not a GUID; both end in the catch as a 400.
                Guid PartnerId = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);


                // get the partner model
                IPartner partner = await partnerQueue.GetPartnerById(PartnerId, cancellationToken);
                // A fresh correlation id for each call; it is copied into the queued request
                // message's CorrelationId, so the request and this context share it.
                IRequestContext context = requestContextFactory.CreateContext(
                    correlationId: Guid.NewGuid(),
                    partner: partner,
                    cancellationToken: cancellationToken
                );

                ADConnectorConfiguration? connectorConfig = null;
                // The parameter may be an id or a name: a string that parses as a GUID is looked
                // up by id only, and anything else is matched by name.
                if (Guid.TryParse(connectorConfiguration, out Guid configurationId))
                {
                    connectorConfig = await configurationRepository.GetConfigurationByIdAsync(configurationId, context, cancellationToken);
                }
                else
                {
                    IList<ADConnectorConfiguration> connectorConfigs = await configurationRepository.GetAllConfigurationsAsync(cancellationToken);
                    // Name matching uses string equality, which is case-sensitive and ordinal.
                    // Every configuration is listed, each same-named candidate is fetched again by
                    // id with the request context, and the first non-null result wins. For
                    // example, with two configurations named Main where the first fetch returns
                    // null, the second is used.
                    foreach (ADConnectorConfiguration candidate in connectorConfigs.Where(c => c.Name == connectorConfiguration))
                    {
                        connectorConfig = await configurationRepository.GetConfigurationByIdAsync(candidate.Id, context, cancellationToken);
                        if (connectorConfig is not null)
                        {
                            break;
                        }
                    }
                }

                // Null here means the id lookup returned null or no named candidate resolved; the
                // thrown exception is caught below and its message returned in a 400.
                if (connectorConfig is null)
                {
                    throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");
                }

                // This identifier string must be the same one written into operationMetadata
                // below. Availability is checked per configuration, so the action can run on one
                // configuration and be refused with 403 on another.
                if (!availabilityService.IsAvailable("1DEA2BA0-851F-45C4-8675-606B50123731", connectorConfig))
                {
                    return StatusCode(
                        403,
                        new ODataError
                        {
                            ErrorCode = "CS-Operation-Not-Available",
                            Message = $"Operation 'CreateUserAccount' is not available on configuration '{connectorConfig.Name}'"
                        }
                    );
                }

                // DeclaringType uses the CLR plus-sign notation for the nested UsersV2 type inside
                // ActiveDirectoryOperations.
                AssemblyMethodMetadata operationMetadata = new()
                {
                    Name = "CreateUserAccount",
                    Identifier = "1DEA2BA0-851F-45C4-8675-606B50123731",
                    DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UsersV2"
                };

                // The operation's input parameter is always mapped, by variable mapping from the
                // expression input, the same name as the action parameter declared in
                // AddToModelBuilder.
                OperationRuntimeConfiguration opInfo = new()
                {
                    Operation = operationMetadata,

                    InputRuntimeValues = new List<InputParameterRuntimeValue>
                    {
                        new()
                        {
                            Name = @"input",
                            Mode = RuntimeMode.VariableMapping,
                            MappingExpression = @"input" 
                        }
                    }
                };

                // breakOnError is optional in the model, so it is mapped only when the caller sent
                // it.
                if (actionParameters.ContainsKey("breakOnError"))
                {
                    opInfo.InputRuntimeValues.Add(new()
                    {
                        Name = @"breakOnError",
                        Mode = RuntimeMode.VariableMapping,
                        MappingExpression = @"breakOnError"
                    });
                }

                // OperationInformation carries the runtime configuration as Base64 built with the
                // known types, while Parameters carries the whole action parameter dictionary as
                // JSON, connectorConfiguration included. The call is awaited, so the HTTP request
                // stays open until the queue hands back a response.
                ExecutionResponseMessage msgResult = await queue.AddSynchronousRequestAndWaitForResponse(
                    new ExecutionRequestMessage()
                    {
                        OperationInformation = OperationRuntimeConfigurationUtils.ToBase64(opInfo, knownTypeRepository.KnownTypes),
                        Parameters = JsonSerializer.Serialize(actionParameters),
                        CorrelationId = context.CorrelationId,
                        ConnectorId = connectorConfig.Id,
                        FlowUser = @"OData API",
                        TargetName = "Message",
                        CreationTime = DateTime.UtcNow
                    },
                     context,
                     cancellationToken
                );

                // Failure at the message level is reported with CS-Generic and the message's error
                // text; an operation that ran but reported failure is handled after parsing below.
                if (msgResult.HasFailed)
                    return BadRequest(
                        new ODataError
                        {
                            Message = msgResult.ErrorMessage,
                            ErrorCode = "CS-Generic"
                        });

                // The result is read from the Message property, the same name given as TargetName
                // in the request; a missing response or property leads to an exception further
                // down, which the catch returns as a 400.
                JsonNode payload = JsonNode.Parse(msgResult.Response)!["Message"]!;

                OperationResult funcResult = payload.Deserialize<OperationResult>()!;

                // The operation's own error code is passed through as text instead of a fixed CS-
                // code.
                if (funcResult.HasFailed)
                    return BadRequest(
                        new ODataError
                        {
                            ErrorCode = funcResult.ErrorCode.ToString(),
                            Message = funcResult.ErrorMessage
                        });

                // On success the whole OperationResult is returned with 200, matching the return
                // type declared in AddToModelBuilder.
                return Ok(
                    funcResult
                );
            }
            catch (Exception ex)
            {
                // Any exception, including one raised on cancellation, becomes a 400 carrying
                // CS-Generic and the exception's message.
                return BadRequest(
                    new ODataError()
                    {
                        Message = ex.Message,
                        ErrorCode = "CS-Generic"
                    });
            }
        }

        #endregion

        #region OData method configuration

        /// <summary>
        /// Declares the action CreateUserAccount with a CreateUserAccountInput input, an optional
        /// breakOnError flag and a non-optional connectorConfiguration string, returning
        /// OperationResult. Action reads these same names from ODataActionParameters.
        /// </summary>
        internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
        {
            var action = odataBuilder.Action("CreateUserAccount");
            action.Parameter<CreateUserAccountInput>("input");

            action.Parameter<bool>("breakOnError").Optional();
            action.Parameter<string>("connectorConfiguration");

            action.Returns<OperationResult>();
        }

        #endregion
    }
}
