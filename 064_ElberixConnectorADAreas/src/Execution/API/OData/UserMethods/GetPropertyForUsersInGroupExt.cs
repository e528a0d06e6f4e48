/*
 * Exposes an HTTP POST OData action that checks the request, resolves the caller's partner and a
 * connector configuration, and hands one operation call to the execution queue, waiting for its
 * reply. Action runs its checks in a fixed order: model state, queue status, partner claim,
 * configuration lookup by Guid or name, then operation availability. Each failed check returns
 * early with a 400, 503 or 403 error. Otherwise it encodes an OperationRuntimeConfiguration to
 * Base64, sends it with the JSON-serialized action parameters, and unwraps the reply's "Message"
 * node into the nested output type. AddToModelBuilder declares the same parameter names that
 * Action reads, so the two must change together.
 */
namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods;

using Microsoft.OData;
using Microsoft.OData.ModelBuilder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.AspNetCore.Authorization;

/// <summary>
/// Action expects the authenticated principal to carry a "Partner" claim holding a Guid. Without
/// that claim, First throws, and the catch turns the exception into a CS-Generic 400.
/// </summary>
[Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
public class GetPropertyForUsersInGroupExt : ODataController
{
    #region Fields

    /// <summary>
    /// This service is used twice per request: first to ask whether the queue accepts messages,
    /// then to submit the request and await its response.
    /// </summary>
    private readonly Service.Core.Areas.Execution.Services.IExecutionQueueService _executionRequestQueueService;
    private readonly Service.Core.Areas.Partner.Services.IPartnerManagementQueueService _partnerManagementQueueService;
    private readonly Service.Core.IKnownTypeRepository _knownTypeRepository;
    private readonly Service.Core.Areas.Runtime.IRequestContextFactory _requestContextFactory;
    /// <summary>
    /// This service is asked whether the operation identifier is enabled on the resolved
    /// configuration before anything is queued.
    /// </summary>
    private readonly Service.Core.Areas.Metadata.Services.IMetadataAvailabilityService<Configuration.Model.ADConnectorConfiguration> _availabilityService;
    /// <summary>
    /// Configurations are read by Id with the request context, or listed without it when matching
    /// by name.
    /// </summary>
    private readonly Service.Core.Areas.Configuration.Repositories.IConfigurationRepository<Configuration.Model.ADConnectorConfiguration> _configurationRepository;

    #endregion

    #region Constructors

    public GetPropertyForUsersInGroupExt(
        Service.Core.Areas.Execution.Services.IExecutionQueueService executionQueueService,
        Service.Core.Areas.Partner.Services.IPartnerManagementQueueService partnerManagementQueueService,
        Service.Core.IKnownTypeRepository knownTypeRepository,
        Service.Core.Areas.Runtime.IRequestContextFactory requestContextFactory,
        Service.Core.Areas.Metadata.Services.IMetadataAvailabilityService<Configuration.Model.ADConnectorConfiguration> metadataAvailabilityService,
        Service.Core.Areas.Configuration.Repositories.IConfigurationRepository<Configuration.Model.ADConnectorConfiguration> configurationRepository)
    {
        _executionRequestQueueService = executionQueueService;
        _partnerManagementQueueService = partnerManagementQueueService;
        _knownTypeRepository = knownTypeRepository;
        _requestContextFactory = requestContextFactory;
        _availabilityService = metadataAvailabilityService;
        _configurationRepository = configurationRepository;
    }

    #endregion

    #region Public methods/endpoints

    /// <summary>
    /// The posted body is bound into actionParameters using the parameters declared in
    /// AddToModelBuilder. Any exception thrown in the steps below becomes a 400 with CS-Generic and
    /// the exception message.
    /// </summary>
    [HttpPost("api/UserMethods.svc/GetPropertyForUsersInGroupExt")]
    public async Task<IActionResult> Action(ODataActionParameters actionParameters, CancellationToken cancellationToken)
    {
        try
        {
            // Check model state
            if (!ModelState.IsValid)
            {
                var errors = new List<ODataErrorDetail>();
                foreach (var (_, entry) in ModelState)
                {
                    // Every error of every model-state entry is flattened into one detail list. An
                    // error that carries an exception reports that exception's message; otherwise
                    // its ErrorMessage is used.
                    errors.AddRange(entry.Errors.Select(er => new ODataErrorDetail {ErrorCode = "", Message = er.Exception?.Message ?? er.ErrorMessage}));
                }

                return BadRequest(new ODataError {Message = "Invalid input", ErrorCode = "CS-InvalidInput", Details = errors});
            }

            // Check if we accept messages
            var status = _executionRequestQueueService.GetQueueStatus();

            if (!status.AcceptsMessages)
            {
                // Retry-After of 5 seconds tells the client when to try again while the queue
                // refuses new messages.
                Response.Headers.RetryAfter = "5";
                return StatusCode(503, new ODataError {ErrorCode = "CS-Busy", Message = status.StatusMessage});
            }

            // The indexer throws if the key is absent, and the cast throws if the value is not a
            // string. The catch reports both as a CS-Generic 400.
            var connectorConfiguration = (string) actionParameters["connectorConfiguration"];

            // Get the partner
            var partnerId = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);
            var partner = await _partnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);

            // Set up a request context
            var context = _requestContextFactory.CreateContext(Guid.NewGuid(), partner, cancellationToken);

            // Fetch the connector configuration
            Configuration.Model.ADConnectorConfiguration? configuration = null;
            // A value that parses as a Guid is looked up only as an Id and is never retried as a
            // name. A value such as "Main AD" fails to parse and goes to the name branch.
            if (Guid.TryParse(connectorConfiguration, out var configurationId))
            {
                configuration = await _configurationRepository.GetConfigurationByIdAsync(configurationId, context, cancellationToken);
            }
            else
            {
                // We didn't get a Guid, maybe we got a name instead?
                configuration = (await _configurationRepository.GetAllConfigurationsAsync(cancellationToken)).FirstOrDefault(c => c.Name == connectorConfiguration);
                // The name comparison is exact and case-sensitive, and the first match wins if
                // names repeat. The match is then read again by Id so that this branch also goes
                // through the request context.
                if (configuration is not null)
                {
                    configuration = await _configurationRepository.GetConfigurationByIdAsync(configuration.Id, context, cancellationToken);
                }
            }

            // A null result from either branch ends here. The message reaches the client as a
            // CS-Generic 400 through the catch.
            if (configuration is null)
            {
                throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");
            }

            // This identifier must equal the Identifier set on runtimeOperation below. Otherwise
            // the availability check and the queued operation refer to different operations.
            if (!_availabilityService.IsAvailable("71C593FB-1698-47EC-A44B-B30348F67006", configuration))
            {
                return StatusCode(403,
                    new ODataError
                    {
                        ErrorCode = "CS-Operation-Not-Available",
                        Message = $"Operation 'GetPropertyForUsersInGroupExt' is not available on configuration '{configuration.Name}'"
                    });
            }


            // Build execution request information
            var runtimeOperation = new ApiConnector.Shared.Metadata.Model.AssemblyMethodMetadata
            {
                Name = "GetPropertyForUsersInGroupExt", Identifier = "71C593FB-1698-47EC-A44B-B30348F67006", DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UsersV2"
            };
            // Each input mapping uses VariableMapping with an expression equal to a key of
            // actionParameters, and those parameters travel in Parameters below.
            var runtimeConfig = new ApiConnector.Shared.DesignTime.OperationRuntimeConfiguration();
            runtimeConfig.Operation = runtimeOperation;
            runtimeConfig.InputRuntimeValues = new List<ApiConnector.Shared.DesignTime.InputParameterRuntimeValue>();
            runtimeConfig.InputRuntimeValues.Add(new ApiConnector.Shared.DesignTime.InputParameterRuntimeValue
            {
                Name = "input", Mode = Shared.DesignTime.Model.RuntimeMode.VariableMapping, MappingExpression = $"input"
            });
            // breakOnError is optional in the model, so its mapping is added only when the client
            // sent it, while input is mapped on every call.
            if (actionParameters.ContainsKey("breakOnError"))
            {
                runtimeConfig.InputRuntimeValues.Add(new ApiConnector.Shared.DesignTime.InputParameterRuntimeValue
                {
                    Name = "breakOnError", Mode = Shared.DesignTime.Model.RuntimeMode.VariableMapping, MappingExpression = $"breakOnError"
                });
            }


            // Send to the queue
            var response = await _executionRequestQueueService.AddSynchronousRequestAndWaitForResponse(new Shared.Execution.ExecutionRequestMessage
            {
                OperationInformation = ApiConnector.Shared.DesignTime.OperationRuntimeConfigurationUtils.ToBase64(runtimeConfig, _knownTypeRepository.KnownTypes),
                Parameters = System.Text.Json.JsonSerializer.Serialize(actionParameters),
                CorrelationId = context.CorrelationId,
                ConnectorId = configuration.Id,
                FlowUser = "OData API",
                TargetName = "Message",
                CreationTime = DateTime.UtcNow
            }, context, cancellationToken);

            // Check if execution failed
            if (response.HasFailed)
            {
                // This branch handles failure of the queued execution as a whole, which is
                // distinct from the failure flag inside the operation output checked below.
                return BadRequest(new ODataError {Message = response.ErrorMessage, ErrorCode = "CS-Generic"});
            }

            // Send the response message back
            {
                // The response is JSON whose "Message" property, the same name as TargetName in
                // the request, holds the operation output. If that property is missing or null, an
                // exception is thrown and caught below.
                var json = System.Text.Json.Nodes.JsonNode.Parse(response.Response)!["Message"]!;
                var output = System.Text.Json.JsonSerializer.Deserialize<GetPropertyForUsersInGroupExtOutput>(json)!;

                if (output.HasFailed)
                {
                    // For a failure reported by the operation itself, its own error code and
                    // message are passed to the client.
                    return BadRequest(new ODataError {ErrorCode = output.ErrorCode.ToString(), Message = output.ErrorMessage});
                }

                // The whole output object, including HasFailed and ErrorCode, is returned as the
                // body.
                return Ok(output);
            }
        }
        catch (Exception ex)
        {
            return BadRequest(new ODataError {Message = ex.Message, ErrorCode = "CS-Generic"});
        }
    }

    #endregion

    #region Definitions

    /// <summary>
    /// This type is the shape deserialized from the reply's Message node and is also declared as
    /// the action's return type. Its property names must match the operation's JSON, which default
    /// System.Text.Json options compare case-sensitively.
    /// </summary>
    class GetPropertyForUsersInGroupExtOutput
    {
        public bool HasFailed { get; set; }
        public string? ErrorCode { get; set; }

        /// <summary>
        /// Results stays null when the JSON omits it.
        /// </summary>
        public List<Operations.Model.ADUserWithProperties>? Results { get; set; }

        /// <summary>
        /// ErrorMessage defaults to empty when the JSON omits it.
        /// </summary>
        public string ErrorMessage { get; set; } = string.Empty;
    }

    #endregion


    #region Methods

    /// <summary>
    /// This method declares the action in the OData model. The action name comes from nameof the
    /// class, so renaming the class renames the route action, and parameter names must match the
    /// keys Action reads and maps.
    /// </summary>
    internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
    {
        var action = odataBuilder.Action(nameof(GetPropertyForUsersInGroupExt));
        action.Parameter<Operations.ActiveDirectoryOperations.UsersV2.GetPropertyForUsersInGroupExtInput>("input");
        // Only breakOnError may be omitted, which is why Action checks ContainsKey for it and for
        // no other key.
        action.Parameter<bool>("breakOnError").Optional();
        action.Parameter<string>("connectorConfiguration");
        action.Returns<GetPropertyForUsersInGroupExtOutput>();
    }

    #endregion
}
