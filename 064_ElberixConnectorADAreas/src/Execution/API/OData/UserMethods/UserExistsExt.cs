/*
 * Exposes the Active Directory UserExistsExt operation as an OData action that runs synchronously
 * through the execution queue. Action validates the bound parameters and refuses work while the
 * queue is not accepting messages. It then resolves the caller's partner and the connector
 * configuration, given by GUID or by name, and checks that the operation is enabled on that
 * configuration. It packs the operation metadata and input mappings into an
 * ExecutionRequestMessage, waits for the reply and unwraps the "Message" JSON into
 * UserExistsExtOutput. AddToModelBuilder declares the matching action signature, and its parameter
 * names are the keys Action reads.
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
/// Action relies on the authenticated principal carrying a "Partner" claim whose value parses as a
/// GUID.
/// </summary>
[Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
public class UserExistsExt : ODataController
{
    /// <summary>
    /// Injected services, assigned once in the constructor and only read afterwards; the execution
    /// queue both reports its availability and carries the synchronous request.
    /// </summary>
    IExecutionQueueService _executionQueueService;
    IPartnerManagementQueueService _partnerManagementQueueService;
    IKnownTypeRepository _knownTypeRepository;
    IRequestContextFactory _requestContextFactory;

    /// <summary>
    /// Decides per configuration whether this operation's identifier is enabled.
    /// </summary>
    IMetadataAvailabilityService<ADConnectorConfiguration> _metadataAvailabilityService;

    /// <summary>
    /// Looks configurations up by id and, for name lookups, lists all of them.
    /// </summary>
    IConfigurationRepository<ADConnectorConfiguration> _configurationRepository;

    public UserExistsExt(IExecutionQueueService executionQueueService, IPartnerManagementQueueService partnerManagementQueueService, IKnownTypeRepository knownTypeRepository, IRequestContextFactory requestContextFactory, IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService, IConfigurationRepository<ADConnectorConfiguration> configurationRepository)
    {
        _executionQueueService = executionQueueService;
        _partnerManagementQueueService = partnerManagementQueueService;
        _knownTypeRepository = knownTypeRepository;
        _requestContextFactory = requestContextFactory;
        _metadataAvailabilityService = metadataAvailabilityService;
        _configurationRepository = configurationRepository;
    }

    /// <summary>
    /// Parameters are bound from the OData action body using the signature declared in
    /// AddToModelBuilder. A success returns 200 with the output. A busy queue gives 503, a disabled
    /// operation gives 403, and every other failure path gives 400 with an ODataError.
    /// </summary>
    [HttpPost("api/UserMethods.svc/UserExistsExt")]
    public async Task<IActionResult> Action(ODataActionParameters actionParameters, CancellationToken cancellationToken)
    {
        try
        {
            // Each model-state error becomes one detail with an empty code, preferring the
            // exception message over the plain error message; two errors on "input" yield two
            // details.
            if (!ModelState.IsValid)
            {
                var errors = new List<ODataErrorDetail>();
                foreach (var (_, entry) in ModelState)
                {
                    errors.AddRange(entry.Errors.Select(er => new ODataErrorDetail { ErrorCode = "", Message = er.Exception?.Message ?? er.ErrorMessage }));
                }
                return BadRequest(new ODataError { Message = "Invalid input", ErrorCode = "CS-InvalidInput", Details = errors });
            }
            // Checked before any lookup, so a busy queue is reported without touching partner or
            // configuration storage.
            var status = _executionQueueService.GetQueueStatus();
            if (!status.AcceptsMessages)
            {
                // A Retry-After of 5 tells the client to wait five seconds before retrying.
                Response.Headers.RetryAfter = new StringValues("5");
                return StatusCode(503, new ODataError { ErrorCode = "CS-Busy", Message = status.StatusMessage });
            }
            // A missing key makes the indexer throw, which ends in the catch as a 400.
            var connectorConfiguration = (string)actionParameters["connectorConfiguration"];
            // A missing Partner claim (First throws) or a non-GUID value (Parse throws) both end
            // in the catch block as 400 CS-Generic.
            var partnerId = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);
            var partner = await _partnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);
            // A fresh correlation id per request; the same context is passed to the configuration
            // lookups and the queue, and its CorrelationId tags the request message.
            var context = _requestContextFactory.CreateContext(Guid.NewGuid(), partner, cancellationToken);
            ADConnectorConfiguration? configuration = null;
            // A GUID string is treated as a configuration id; anything else is matched against
            // configuration names, so "Main" scans all configurations named exactly "Main".
            if (Guid.TryParse(connectorConfiguration, out var id))
            {
                configuration = await _configurationRepository.GetConfigurationByIdAsync(id, context, cancellationToken);
            }
            else
            {
                var configurations = await _configurationRepository.GetAllConfigurationsAsync(cancellationToken);
                // Several configurations may share a name; candidates are fetched by id with the
                // partner context in list order, and the first non-null result wins.
                foreach (var candidate in configurations.Where(c => c.Name == connectorConfiguration))
                {
                    configuration = await _configurationRepository.GetConfigurationByIdAsync(candidate.Id, context, cancellationToken);
                    if (configuration != null)
                    {
                        break;
                    }
                }
            }
            // Thrown rather than returned, so the catch turns it into a 400 with the generic code.
            if (configuration == null)
            {
                throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");
            }
            // The identifier here and the one in methodMetadata must stay the same string, or the
            // availability gate and the executed operation would refer to different operations.
            if (!_metadataAvailabilityService.IsAvailable("E32A6617-803A-4F9D-B1B8-E99FDF46DDCC", configuration))
            {
                return StatusCode(403, new ODataError { ErrorCode = "CS-Operation-Not-Available", Message = $"Operation 'UserExistsExt' is not available on configuration '{configuration.Name}'" });
            }
            // DeclaringType uses the reflection form with "+" for the UsersV2 type nested inside
            // ActiveDirectoryOperations.
            var methodMetadata = new AssemblyMethodMetadata { Name = "UserExistsExt", Identifier = "E32A6617-803A-4F9D-B1B8-E99FDF46DDCC", DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UsersV2" };
            var operationRuntimeConfiguration = new OperationRuntimeConfiguration();
            operationRuntimeConfiguration.Operation = methodMetadata;
            // Mapping expressions reuse the action parameter names, matching the keys of the
            // serialized actionParameters sent as Parameters.
            operationRuntimeConfiguration.InputRuntimeValues = new List<InputParameterRuntimeValue>
            {
                new InputParameterRuntimeValue
                {
                    Name = "input",
                    Mode = RuntimeMode.VariableMapping,
                    MappingExpression = "input"
                }
            };
            // breakOnError is optional in the model, so it is mapped only when the client sent it;
            // otherwise only "input" is mapped.
            if (actionParameters.ContainsKey("breakOnError"))
            {
                operationRuntimeConfiguration.InputRuntimeValues.Add(new InputParameterRuntimeValue
                {
                    Name = "breakOnError",
                    Mode = RuntimeMode.VariableMapping,
                    MappingExpression = "breakOnError"
                });
            }
            // The call blocks until the queued execution answers or the token is cancelled.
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
            // A failure at queue level is reported with the generic code before any response
            // parsing.
            if (executionResponseMessage.HasFailed)
            {
                return BadRequest(new ODataError { Message = executionResponseMessage.ErrorMessage, ErrorCode = "CS-Generic" });
            }
            // The operation's result sits under the "Message" property, the same name set as
            // TargetName above. Deserialization uses default options, so property names must match
            // UserExistsExtOutput exactly, including case.
            var node = JsonNode.Parse(executionResponseMessage.Response)["Message"];
            var userExistsExtOutput = JsonSerializer.Deserialize<UserExistsExtOutput>(node);
            // An operation that ran but reported failure is returned as 400 carrying its own error
            // code and message.
            if (userExistsExtOutput.HasFailed)
            {
                return BadRequest(new ODataError { ErrorCode = userExistsExtOutput.ErrorCode.ToString(), Message = userExistsExtOutput.ErrorMessage });
            }
            // On success the whole output object is returned, including its HasFailed and
            // ErrorMessage fields alongside Results.
            return Ok(userExistsExtOutput);
        }
        catch (Exception ex)
        {
            // Catches everything inside Action, including cancellation of the wait and malformed
            // responses, and reports it as 400 CS-Generic.
            return BadRequest(new ODataError { Message = ex.Message, ErrorCode = "CS-Generic" });
        }
    }

    /// <summary>
    /// Declares the unbound action; the parameter names and the optional flag on breakOnError must
    /// match what Action reads and maps.
    /// </summary>
    internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
    {
        var actionConfiguration = odataBuilder.Action("UserExistsExt");
        actionConfiguration.Parameter<UserExistsExtInput>("input");
        actionConfiguration.Parameter<bool>("breakOnError").Optional();
        actionConfiguration.Parameter<string>("connectorConfiguration");
        actionConfiguration.Returns<UserExistsExtOutput>();
    }

    /// <summary>
    /// Shape of the JSON under "Message" in the execution response; Results holds the boolean
    /// answer, and ErrorCode is copied into the ODataError on failure.
    /// </summary>
    class UserExistsExtOutput
    {
        /// <summary>
        /// Did the call fail?
        /// </summary>
        public bool HasFailed { get; set; }

        public string ErrorCode { get; set; }

        /// <summary>
        /// Result of the UserExistsExt
        /// </summary>
        public bool Results { get; set; }

        /// <summary>
        /// Message by the Service.
        /// </summary>
        public string ErrorMessage { get; set; } = string.Empty;
    }
}
