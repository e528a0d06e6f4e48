/*
 * Serves an HTTP POST OData action that forwards a parameterless user query to the execution queue
 * for a chosen connector configuration and returns its results. Action first rejects invalid model
 * state, then rejects with 503 when the queue is busy. It next reads the partner from the caller's
 * claims, finds the configuration by Guid or by exact name, and returns 403 when the operation is
 * not enabled there. It then queues a Base64-encoded runtime configuration plus the serialized
 * parameters and unwraps the "Message" node of the reply into GetUsersOutput. AddToModelBuilder
 * declares only breakOnError and connectorConfiguration, and those are the keys Action relies on.
 */
namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods;

using Microsoft.OData;
using Microsoft.OData.ModelBuilder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.AspNetCore.Authorization;

/// <summary>
/// The principal produced by authentication must include a "Partner" claim whose value parses as a
/// Guid. A missing or malformed claim throws, and the catch maps it to a CS-Generic 400.
/// </summary>
[Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
public class GetUsers : ODataController
{
    #region Fields

    /// <summary>
    /// This service gates the request through GetQueueStatus and later carries it with
    /// AddSynchronousRequestAndWaitForResponse.
    /// </summary>
    private readonly Service.Core.Areas.Execution.Services.IExecutionQueueService _executionRequestQueueService;
    private readonly Service.Core.Areas.Partner.Services.IPartnerManagementQueueService _partnerManagementQueueService;
    private readonly Service.Core.IKnownTypeRepository _knownTypeRepository;
    private readonly Service.Core.Areas.Runtime.IRequestContextFactory _requestContextFactory;
    /// <summary>
    /// This service decides per configuration whether the operation identifier used below may run.
    /// </summary>
    private readonly Service.Core.Areas.Metadata.Services.IMetadataAvailabilityService<Configuration.Model.ADConnectorConfiguration> _availabilityService;
    private readonly Service.Core.Areas.Configuration.Repositories.IConfigurationRepository<Configuration.Model.ADConnectorConfiguration> _configurationRepository;

    #endregion

    #region Constructors

    public GetUsers(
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
    /// Parameter binding follows the model from AddToModelBuilder. Every exception inside the try,
    /// including lookup and parsing failures, returns a 400 carrying the exception text.
    /// </summary>
    [HttpPost("api/UserMethods.svc/GetUsers")]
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
                    // Errors from all entries are collected into one list. Each detail prefers the
                    // exception message and falls back to ErrorMessage when there is no exception.
                    errors.AddRange(entry.Errors.Select(er => new ODataErrorDetail {ErrorCode = "", Message = er.Exception?.Message ?? er.ErrorMessage}));
                }

                return BadRequest(new ODataError {Message = "Invalid input", ErrorCode = "CS-InvalidInput", Details = errors});
            }

            // Check if we accept messages
            var status = _executionRequestQueueService.GetQueueStatus();

            if (!status.AcceptsMessages)
            {
                // The client is asked to wait 5 seconds before retrying while the queue is not
                // accepting messages.
                Response.Headers.RetryAfter = "5";
                return StatusCode(503, new ODataError {ErrorCode = "CS-Busy", Message = status.StatusMessage});
            }

            // connectorConfiguration is required by the model. A missing key or a non-string value
            // throws here and ends in the catch.
            var connectorConfiguration = (string) actionParameters["connectorConfiguration"];

            // Get the partner
            var partnerId = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);
            var partner = await _partnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);

            // Set up a request context
            var context = _requestContextFactory.CreateContext(Guid.NewGuid(), partner, cancellationToken);

            // Fetch the connector configuration
            Configuration.Model.ADConnectorConfiguration? configuration = null;
            // Guid-shaped input is treated only as an Id. Any other text, for example "Main AD",
            // is matched against configuration names instead.
            if (Guid.TryParse(connectorConfiguration, out var configurationId))
            {
                configuration = await _configurationRepository.GetConfigurationByIdAsync(configurationId, context, cancellationToken);
            }
            else
            {
                // We didn't get a Guid, maybe we got a name instead?
                configuration = (await _configurationRepository.GetAllConfigurationsAsync(cancellationToken)).FirstOrDefault(c => c.Name == connectorConfiguration);
                // The name match is read again by Id so that, as in the Guid branch, the returned
                // configuration comes through the request context. Duplicate names resolve to the
                // first one listed.
                if (configuration is not null)
                {
                    configuration = await _configurationRepository.GetConfigurationByIdAsync(configuration.Id, context, cancellationToken);
                }
            }

            // The thrown message always says "with name", even for an unknown Id, and the catch
            // returns it as a CS-Generic 400.
            if (configuration is null)
            {
                throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");
            }

            // The identifier must stay identical to the one on runtimeOperation below, so that the
            // checked operation is the one that runs.
            if (!_availabilityService.IsAvailable("7F4B2994-D5A6-4A4E-9804-0DF81F3AC9A5", configuration))
            {
                return StatusCode(403,
                    new ODataError
                    {
                        ErrorCode = "CS-Operation-Not-Available", Message = $"Operation 'GetUsers' is not available on configuration '{configuration.Name}'"
                    });
            }


            // Build execution request information
            var runtimeOperation = new ApiConnector.Shared.Metadata.Model.AssemblyMethodMetadata
            {
                Name = "GetUsers", Identifier = "7F4B2994-D5A6-4A4E-9804-0DF81F3AC9A5", DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UsersV2"
            };
            // The runtime configuration names the operation and its declaring type. Its input list
            // maps parameters by key from the serialized actionParameters.
            var runtimeConfig = new ApiConnector.Shared.DesignTime.OperationRuntimeConfiguration();
            runtimeConfig.Operation = runtimeOperation;
            runtimeConfig.InputRuntimeValues = new List<ApiConnector.Shared.DesignTime.InputParameterRuntimeValue>();
            // The list starts empty because this operation takes no required input. It gains one
            // entry only when the client supplied breakOnError.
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
                // This is a failure of the queued execution itself, reported with the queue's
                // error message.
                return BadRequest(new ODataError {Message = response.ErrorMessage, ErrorCode = "CS-Generic"});
            }

            // Send the response message back
            {
                // The operation output sits under "Message", matching TargetName in the request. A
                // missing node or a null result raises an exception that the catch reports.
                var json = System.Text.Json.Nodes.JsonNode.Parse(response.Response)!["Message"]!;
                var output = System.Text.Json.JsonSerializer.Deserialize<GetUsersOutput>(json)!;

                if (output.HasFailed)
                {
                    // When the operation sets HasFailed, its ErrorCode and ErrorMessage become the
                    // OData error returned to the client.
                    return BadRequest(new ODataError {ErrorCode = output.ErrorCode.ToString(), Message = output.ErrorMessage});
                }

                // On success the full output, with Results and the failure fields, is serialized
                // as the response body.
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
    /// This type serves as both the deserialization target for the reply and the action's declared
    /// return type. Its property names must match the operation's JSON case-sensitively under
    /// default options.
    /// </summary>
    class GetUsersOutput
    {
        public bool HasFailed { get; set; }
        public string? ErrorCode { get; set; }

        /// <summary>
        /// Each entry is a user detail from the operation. The list is null when the reply omits
        /// Results.
        /// </summary>
        public List<Operations.ModelV2.ADUserDetail>? Results { get; set; }

        /// <summary>
        /// ErrorMessage is empty rather than null when the JSON leaves it out.
        /// </summary>
        public string ErrorMessage { get; set; } = string.Empty;
    }

    #endregion


    #region Methods

    /// <summary>
    /// This method registers the action under the class name. Renaming the class changes the action
    /// name, and any new parameter here also needs handling in Action.
    /// </summary>
    internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
    {
        var action = odataBuilder.Action(nameof(GetUsers));
        // Marking breakOnError optional is what lets clients omit it, which is why Action guards
        // that key with ContainsKey.
        action.Parameter<bool>("breakOnError").Optional();
        action.Parameter<string>("connectorConfiguration");
        action.Returns<GetUsersOutput>();
    }

    #endregion
}
