/*
 * Publishes the Active Directory UserRename operation as an OData action whose execution is queued
 * and awaited within the HTTP request. Action checks model state and queue availability,
 * identifies the partner from its claim, and finds the connector configuration by GUID or by name.
 * It confirms the operation is enabled on that configuration before building the execution
 * request. The request carries base64 operation metadata, the serialized action parameters and a
 * new correlation id, and the reply's "Message" JSON is read as an OperationResult and returned.
 * AddToModelBuilder registers the action signature whose parameter names Action depends on.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OData;
using Microsoft.OData.ModelBuilder;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.Extensions.Primitives;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Execution;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using static Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations.UsersV2;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods;

/// <summary>
/// The handler reads a "Partner" claim from the authenticated principal and parses it as a GUID.
/// </summary>
[Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
public class UserRename : ODataController
{
    /// <summary>
    /// Constructor-injected and never reassigned; the execution queue is used both for its status
    /// and for the awaited request.
    /// </summary>
    IExecutionQueueService _executionQueueService;
    IPartnerManagementQueueService _partnerManagementQueueService;
    IKnownTypeRepository _knownTypeRepository;
    IRequestContextFactory _requestContextFactory;

    /// <summary>
    /// Gates the operation per configuration by its identifier.
    /// </summary>
    IMetadataAvailabilityService<ADConnectorConfiguration> _metadataAvailabilityService;

    /// <summary>
    /// Provides the id lookup and the full list used for name matching.
    /// </summary>
    IConfigurationRepository<ADConnectorConfiguration> _configurationRepository;

    public UserRename(IExecutionQueueService executionQueueService, IPartnerManagementQueueService partnerManagementQueueService, IKnownTypeRepository knownTypeRepository, IRequestContextFactory requestContextFactory, IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService, IConfigurationRepository<ADConnectorConfiguration> configurationRepository)
    {
        _executionQueueService = executionQueueService;
        _partnerManagementQueueService = partnerManagementQueueService;
        _knownTypeRepository = knownTypeRepository;
        _requestContextFactory = requestContextFactory;
        _metadataAvailabilityService = metadataAvailabilityService;
        _configurationRepository = configurationRepository;
    }

    /// <summary>
    /// A busy queue gives 503 with Retry-After, and a configuration that does not enable UserRename
    /// gives 403. Invalid model state, a failed execution, a failed result or any exception gives
    /// 400; otherwise the OperationResult comes back as 200.
    /// </summary>
    [HttpPost("api/UserMethods.svc/UserRename")]
    public async Task<IActionResult> Action(ODataActionParameters actionParameters, CancellationToken cancellationToken)
    {
        try
        {
            // Flattens every model-state error into an ODataErrorDetail with an empty code; the
            // exception message, when present, takes precedence.
            if (!ModelState.IsValid)
            {
                var errors = new List<ODataErrorDetail>();
                foreach (var (_, entry) in ModelState)
                {
                    errors.AddRange(entry.Errors.Select(er => new ODataErrorDetail { ErrorCode = "", Message = er.Exception?.Message ?? er.ErrorMessage }));
                }
                return BadRequest(new ODataError { Message = "Invalid input", ErrorCode = "CS-InvalidInput", Details = errors });
            }
            // Done first, so a busy queue answers quickly without partner or configuration
            // lookups.
            var status = _executionQueueService.GetQueueStatus();
            if (!status.AcceptsMessages)
            {
                // Clients are asked to retry after five seconds.
                Response.Headers.RetryAfter = new StringValues("5");
                return StatusCode(503, new ODataError { ErrorCode = "CS-Busy", Message = status.StatusMessage });
            }
            // Indexing throws when the key is absent, which the catch reports as 400.
            var connectorConfiguration = (string)actionParameters["connectorConfiguration"];
            // Without a Partner claim, or with a value that is not a GUID, this throws and becomes
            // a 400 CS-Generic.
            var partnerId = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);
            var partner = await _partnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);
            // The new GUID is the correlation id for this call; the context travels to the
            // configuration repository and the queue.
            var context = _requestContextFactory.CreateContext(Guid.NewGuid(), partner, cancellationToken);
            ADConnectorConfiguration? configuration = null;
            // Text that parses as a GUID is looked up directly by id; any other text is compared
            // for exact equality with configuration names.
            if (Guid.TryParse(connectorConfiguration, out var id))
            {
                configuration = await _configurationRepository.GetConfigurationByIdAsync(id, context, cancellationToken);
            }
            else
            {
                var configurations = await _configurationRepository.GetAllConfigurationsAsync(cancellationToken);
                // Name matches are tried one by one through the id lookup with the partner
                // context, and the loop stops at the first one that returns a configuration.
                foreach (var candidate in configurations.Where(c => c.Name == connectorConfiguration))
                {
                    configuration = await _configurationRepository.GetConfigurationByIdAsync(candidate.Id, context, cancellationToken);
                    if (configuration != null)
                    {
                        break;
                    }
                }
            }
            // A null here means neither path found a configuration; the exception is converted to
            // a 400 by the catch.
            if (configuration == null)
            {
                throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");
            }
            // Must use the same identifier as methodMetadata, so the availability check and the
            // executed operation agree.
            if (!_metadataAvailabilityService.IsAvailable("7354F50C-853B-4D5E-AF15-9ED7FC79FEAD", configuration))
            {
                return StatusCode(403, new ODataError { ErrorCode = "CS-Operation-Not-Available", Message = $"Operation 'UserRename' is not available on configuration '{configuration.Name}'" });
            }
            // The name, identifier and nested declaring type (reflection "+" form) describe
            // UsersV2.UserRename to the executor.
            var methodMetadata = new AssemblyMethodMetadata { Name = "UserRename", Identifier = "7354F50C-853B-4D5E-AF15-9ED7FC79FEAD", DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UsersV2" };
            var operationRuntimeConfiguration = new OperationRuntimeConfiguration();
            operationRuntimeConfiguration.Operation = methodMetadata;
            // "input" is always mapped by name to the serialized parameter with the same key.
            operationRuntimeConfiguration.InputRuntimeValues = new List<InputParameterRuntimeValue>
            {
                new InputParameterRuntimeValue
                {
                    Name = "input",
                    Mode = RuntimeMode.VariableMapping,
                    MappingExpression = "input"
                }
            };
            // Present only when the client supplied the optional flag; without it there is a
            // single mapping.
            if (actionParameters.ContainsKey("breakOnError"))
            {
                operationRuntimeConfiguration.InputRuntimeValues.Add(new InputParameterRuntimeValue
                {
                    Name = "breakOnError",
                    Mode = RuntimeMode.VariableMapping,
                    MappingExpression = "breakOnError"
                });
            }
            // The request waits for the executor's reply.
            var executionResponseMessage = await _executionQueueService.AddSynchronousRequestAndWaitForResponse(new ExecutionRequestMessage
            {
                OperationInformation = operationRuntimeConfiguration.ToBase64(_knownTypeRepository.KnownTypes),
                Parameters = JsonSerializer.Serialize(actionParameters),
                CorrelationId = context.CorrelationId,
                ConnectorId = configuration.Id,
                FlowUser = "OData API",
                TargetName = "Message",
                CreationTime = DateTime.UtcNow
            }, context, cancellationToken);
            // A failure of the execution itself, distinct from the operation's own failure checked
            // below.
            if (executionResponseMessage.HasFailed)
            {
                return BadRequest(new ODataError { Message = executionResponseMessage.ErrorMessage, ErrorCode = "CS-Generic" });
            }
            // TargetName "Message" above matches the property read here. System.Text.Json defaults
            // apply, so the names must match OperationResult exactly.
            var node = JsonNode.Parse(executionResponseMessage.Response)["Message"];
            var result = JsonSerializer.Deserialize<OperationResult>(node);
            // The operation reported failure; its ErrorCode is converted to text for the
            // ODataError.
            if (result.HasFailed)
            {
                return BadRequest(new ODataError { ErrorCode = result.ErrorCode.ToString(), Message = result.ErrorMessage });
            }
            return Ok(result);
        }
        catch (Exception ex)
        {
            // Every exception, including a cancelled wait or a malformed response, is reported as
            // 400 CS-Generic.
            return BadRequest(new ODataError { Message = ex.Message, ErrorCode = "CS-Generic" });
        }
    }

    /// <summary>
    /// Registers the action in the OData model. breakOnError is marked optional, which is why
    /// Action checks for its key, and the declared return type matches what Action deserializes.
    /// </summary>
    internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
    {
        var actionConfiguration = odataBuilder.Action("UserRename");
        actionConfiguration.Parameter<UserRenameInput>("input");
        actionConfiguration.Parameter<bool>("breakOnError").Optional();
        actionConfiguration.Parameter<string>("connectorConfiguration");
        actionConfiguration.Returns<OperationResult>();
    }
}
