/*
 * Exposes an authenticated POST OData action that runs the connector's group-membership user
 * lookup by queuing a synchronous execution request and unwrapping its reply. The action validates
 * input and queue capacity, resolves the caller's partner and the target connector configuration,
 * and checks that the operation is enabled there. It then packs an operation description and the
 * raw parameters into a message and waits for the answer. The static model-builder hook declares
 * the parameter names the action reads, and the nested output class shapes both the unwrapped
 * reply and the response body.
 */
using Microsoft.OData.ModelBuilder;
using System.Threading;
using Microsoft.AspNetCore.Mvc;
using System.Text.Json;
using Microsoft.OData;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.AspNetCore.OData.Formatter;
using System.Security.Claims;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Microsoft.AspNetCore.OData.Deltas;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Authorization;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods
{
    [Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
    [Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
    public class GetUsersForGroup : ODataController
    {
        private Elberix.Connector.Service.Core.Areas.Execution.Services.IExecutionQueueService _executionQueueService;
        private Elberix.Connector.Service.Core.Areas.Partner.Services.IPartnerManagementQueueService _partnerManagementQueueService;
        private Elberix.Connector.Service.Core.IKnownTypeRepository _knownTypeRepository;
        private Elberix.Connector.Service.Core.Areas.Runtime.IRequestContextFactory _requestContextFactory;
        private Elberix.Connector.Service.Core.Areas.Metadata.Services.IMetadataAvailabilityService<Elberix.Connector.AD.Areas.Configuration.Model.ADConnectorConfiguration> _metadataAvailabilityService;
        private Elberix.Connector.Service.Core.Areas.Configuration.Repositories.IConfigurationRepository<Elberix.Connector.AD.Areas.Configuration.Model.ADConnectorConfiguration> _configurationRepository;
        public GetUsersForGroup(Elberix.Connector.Service.Core.Areas.Execution.Services.IExecutionQueueService executionQueueService, Elberix.Connector.Service.Core.Areas.Partner.Services.IPartnerManagementQueueService partnerManagementQueueService, Elberix.Connector.Service.Core.IKnownTypeRepository knownTypeRepository, Elberix.Connector.Service.Core.Areas.Runtime.IRequestContextFactory requestContextFactory, Elberix.Connector.Service.Core.Areas.Metadata.Services.IMetadataAvailabilityService<Elberix.Connector.AD.Areas.Configuration.Model.ADConnectorConfiguration> metadataAvailabilityService, Elberix.Connector.Service.Core.Areas.Configuration.Repositories.IConfigurationRepository<Elberix.Connector.AD.Areas.Configuration.Model.ADConnectorConfiguration> configurationRepository) 
        {
            _executionQueueService = executionQueueService;
            _partnerManagementQueueService = partnerManagementQueueService;
            _knownTypeRepository = knownTypeRepository;
            _requestContextFactory = requestContextFactory;
            _metadataAvailabilityService = metadataAvailabilityService;
            _configurationRepository = configurationRepository;
        }
        /// <summary>
        /// Answers 400 for invalid input, execution failure, a failed operation result or any
        /// exception, 503 when the queue refuses work, 403 when the operation is disabled, and 200
        /// with the output otherwise.
        /// </summary>
        [HttpPost("api/UserMethods.svc/GetUsersForGroup")]
        public async Task<IActionResult> Action([FromODataBody] ODataActionParameters actionParameters, CancellationToken cancellationToken)
        {
            try
            {
                if (!ModelState.IsValid)
                {
                    List<ODataErrorDetail> odataErrorDetails = new List<ODataErrorDetail>();
                    // Each binder error becomes one detail entry, preferring the exception message
                    // when the binder recorded an exception.
                    foreach (var (key, entry) in ModelState)
                    {
                        odataErrorDetails.AddRange(entry.Errors.Select(er => new ODataErrorDetail 
                        {
                            ErrorCode = "",
                            Message = er.Exception?.Message ?? er.ErrorMessage
                        }));
                    }
                    return BadRequest(new ODataError()
                    {
                        Message = "Invalid input",
                        ErrorCode = "CS-InvalidInput",
                        Details = odataErrorDetails
                    });
                }
                // Checked before any lookup, so a busy queue rejects the request without touching
                // partner or configuration stores; clients are told to retry after five seconds.
                var status = _executionQueueService.GetQueueStatus();
                if (!status.AcceptsMessages)
                {
                    Response.Headers.RetryAfter = "5";
                    return StatusCode(503, new ODataError() {
                        ErrorCode = "CS-Busy",
                        Message = status.StatusMessage
                    });
                }
                var connectorConfiguration = (string)actionParameters["connectorConfiguration"];
                // A missing "Partner" claim or a value that is not a GUID throws here and becomes
                // a 400 through the catch block.
                var partnerId = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);
                var partner = await _partnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);
                // A new GUID per request; the context's CorrelationId is later copied onto the
                // queued message.
                var context = _requestContextFactory.CreateContext(Guid.NewGuid(), partner, cancellationToken);
                Elberix.Connector.AD.Areas.Configuration.Model.ADConnectorConfiguration? configuration = null;
                // connectorConfiguration may be an id or a name: a GUID string takes the direct
                // lookup, while a value like "Main" scans all configurations for an exact,
                // case-sensitive Name match, taking the first if several share it.
                if (Guid.TryParse(connectorConfiguration, out Guid configurationId))
                {
                    configuration = await _configurationRepository.GetConfigurationByIdAsync(configurationId, context, cancellationToken);
                }
                else
                {
                    var connectors = await _configurationRepository.GetAllConfigurationsAsync(cancellationToken);
                    configuration = connectors!.FirstOrDefault(c => c.Name == connectorConfiguration);
                    if (configuration != null)
                    {
                        // The match is reloaded by Id with the request context, so both branches
                        // end with a configuration fetched the same way.
                        configuration = await _configurationRepository.GetConfigurationByIdAsync(configuration.Id, context, cancellationToken);
                    }
                }
                    // Null here means the id was unknown or no name matched; the exception turns
                    // into a 400 in the catch block.
                    if (configuration == null)
                    {
                        throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");
                    }
                    // This identifier is repeated on the operation metadata below, so both
                    // occurrences must change together.
                    if (!_metadataAvailabilityService.IsAvailable("350CB503-D682-44C6-A57A-067029547DEC", configuration))
{
    return StatusCode(403, new ODataError() {
        ErrorCode = "CS-Operation-Not-Available",
        Message = $"Operation 'GetUsersForGroup' is not available on configuration '{configuration.Name}'"
    });
}

var operationMetadata = new AssemblyMethodMetadata() {
    Name = "GetUsersForGroup",
    Identifier = "350CB503-D682-44C6-A57A-067029547DEC",
    DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UsersV2",
};

var operationRuntimeConfiguration = new OperationRuntimeConfiguration();
operationRuntimeConfiguration.Operation = operationMetadata;
// "input" is mapped by variable name to the "input" key of the serialized action parameters.
operationRuntimeConfiguration.InputRuntimeValues = new List<InputParameterRuntimeValue>
{new InputParameterRuntimeValue(){
    Name = "input",
    Mode = Elberix.Connector.Shared.DesignTime.Model.RuntimeMode.VariableMapping,
    MappingExpression = "input"
}};
// breakOnError is declared optional in the model, so its mapping is added only when the caller
// sent it.
if (actionParameters.ContainsKey("breakOnError"))
{
    operationRuntimeConfiguration.InputRuntimeValues.Add(new InputParameterRuntimeValue(){
    Name = "breakOnError",
    Mode = Elberix.Connector.Shared.DesignTime.Model.RuntimeMode.VariableMapping,
    MappingExpression = "breakOnError"
});
}

// Waits for the queued request to be answered; the whole parameter dictionary,
// connectorConfiguration included, is serialized as the message parameters, and TargetName
// "Message" names the property read back below.
var responseMessage = await _executionQueueService.AddSynchronousRequestAndWaitForResponse(new Shared.Execution.ExecutionRequestMessage()
{
    OperationInformation = OperationRuntimeConfigurationUtils.ToBase64(
        operationRuntimeConfiguration,
        _knownTypeRepository.KnownTypes
    ),
    Parameters = JsonSerializer.Serialize(actionParameters),
    CorrelationId = context.CorrelationId,
    ConnectorId = configuration.Id,
    FlowUser = "OData API",
    TargetName = "Message",
    CreationTime = DateTime.UtcNow
}, context, cancellationToken);

if (responseMessage.HasFailed)
{
    return BadRequest(new ODataError() {
        Message = responseMessage.ErrorMessage,
        ErrorCode = "CS-Generic"
    });
}

// The reply is a JSON object whose "Message" property holds the operation result.
var response = JsonNode.Parse(responseMessage.Response)!["Message"]!;

var output = JsonSerializer.Deserialize<GetUsersForGroupOutput>(response);

// A failure reported by the operation itself, passed on with its own error code and message,
// unlike the execution-level failure above, which uses a generic code.
if (output.HasFailed)
{
    return BadRequest(new ODataError() {
        ErrorCode = output.ErrorCode!.ToString(),
        Message = output.ErrorMessage
    });
}
return Ok(output);

            }
            catch (Exception e)
            {
                return BadRequest(new ODataError() {
                        Message = e.Message,
                        ErrorCode = "CS-Generic"
                    });
            }
        }

        /// <summary>
        /// Registers the unbound action in the EDM model; the parameter names must match the keys
        /// the action reads and the mapping expressions it builds.
        /// </summary>
        internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
        {
            var actionConfiguration = odataBuilder.Action("GetUsersForGroup");
            actionConfiguration.Parameter<Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations.UsersV2.GetUsersForGroupInput>("input");
            actionConfiguration.Parameter<bool>("breakOnError").Optional();
            actionConfiguration.Parameter<string>("connectorConfiguration");
            actionConfiguration.Returns<GetUsersForGroupOutput>();
        }

        /// <summary>
        /// Serves both as the deserialization target for the operation result and as the 200 body,
        /// so its property names must match the JSON the operation produces.
        /// </summary>
        private class GetUsersForGroupOutput
        {
            public bool HasFailed { get; set; }


            public string? ErrorCode { get; set; }

            public List<Elberix.Connector.AD.Areas.Operations.ModelV2.ADUserDetail>? Results { get; set; }

            /// <summary>
            /// Defaults to empty so a result without an error message still yields a non-null
            /// string.
            /// </summary>
            public string ErrorMessage { get; set; } = string.Empty;
        }
    }
}
