/*
 * Handles the OData POST action that executes the UsersV2 CheckUserCredentials operation and
 * answers with its output once the queued execution completes. The request passes model-state
 * validation, a queue capacity check, partner and connector configuration resolution, and an
 * availability check for this operation. Only then is an ExecutionRequestMessage queued and
 * awaited. The reply's "Message" node is deserialized into the private output type, whose own
 * failure flag decides between 400 and 200. AddToModelBuilder must keep the parameter names that
 * Action reads from the action parameters.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.OData;
using Microsoft.OData.ModelBuilder;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using static Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations.UsersV2;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Shared.Execution;

// ReSharper disable once CheckNamespace
namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods;

using Service.Core;

/// <summary>
/// Both named authentication schemes are listed for this controller; Action additionally needs a
/// "Partner" claim on the authenticated user.
/// </summary>
[Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
public class CheckUserCredentials : ODataController
{
    /// <summary>
    /// Injected services used only by Action. The queue service both reports capacity and carries
    /// the request, the configuration repository resolves the target connector, and the known-type
    /// repository feeds serialization of the operation description.
    /// </summary>
    private readonly IExecutionQueueService m_executionQueueService;
    private readonly IPartnerManagementQueueService m_PartnerManagementQueueService;
    private readonly IKnownTypeRepository m_knownTypeRepository;
    private readonly IRequestContextFactory m_requestContextFactory;
    private readonly IMetadataAvailabilityService<ADConnectorConfiguration> m_metadataAvailabilityService;
    private readonly IConfigurationRepository<ADConnectorConfiguration> m_configurationRepository;

    public CheckUserCredentials
    (
        IExecutionQueueService executionQueueService,
        IPartnerManagementQueueService partnerManagementQueueService,
        IKnownTypeRepository knownTypeRepository,
        IRequestContextFactory requestContextFactory,
        IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService,
        IConfigurationRepository<ADConnectorConfiguration> configurationRepository
    )
    {
        m_executionQueueService = executionQueueService;
        m_PartnerManagementQueueService = partnerManagementQueueService;
        m_knownTypeRepository = knownTypeRepository;
        m_requestContextFactory = requestContextFactory;
        m_metadataAvailabilityService = metadataAvailabilityService;
        m_configurationRepository = configurationRepository;
    }

    [HttpPost("api/UserMethods.svc/CheckUserCredentials")]
    public async Task<IActionResult> Action
    (
        ODataActionParameters actionParameters,
        CancellationToken cancellationToken
    )
    {
        try
        {
            // Collects the messages of every invalid model-state entry into ODataErrorDetail items
            // and returns them in a single 400 with code CS-InvalidInput.
            if (!ModelState.IsValid)
            {
                var details = new List<ODataErrorDetail>();
                foreach ((_, var value) in ModelState)
                {
                    details.AddRange(
                        value.Errors.Select(er => new ODataErrorDetail
                            { ErrorCode = "", Message = er.Exception?.Message ?? er.ErrorMessage }));
                }

                return BadRequest(new ODataError
                {
                    Message = "Invalid input", ErrorCode = "CS-InvalidInput", Details = details
                });
            }

            // When the queue refuses messages, the call stops here with 503 and a five-second
            // Retry-After, before any repository or partner lookup.
            var queueStatus = m_executionQueueService.GetQueueStatus();
            if (!queueStatus.AcceptsMessages)
            {
                Response.Headers.RetryAfter = "5";
                return StatusCode(503, new ODataError { ErrorCode = "CS-Busy", Message = queueStatus.StatusMessage });
            }

            // A missing key or non-string value throws here and is reported by the catch as a 400
            // CS-Generic.
            var connectorConfigurationName = (string)actionParameters["connectorConfiguration"];

            // Partner identity comes only from the claim, not the request body; a missing claim or
            // non-GUID value throws into the catch.
            var partnerIdClaim = User.Claims.First(c => c.Type == "Partner").Value;
            var partnerId = Guid.Parse(partnerIdClaim);

            var partner = await m_PartnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);

            // The context built from the partner is passed to the configuration lookups and the
            // queue call, and its CorrelationId is put on the message.
            var context = m_requestContextFactory.CreateContext(Guid.NewGuid(), partner, cancellationToken);

            ADConnectorConfiguration? configuration = null;

            // A GUID value is looked up directly by id. Any other value is matched against
            // configuration names by exact, case-sensitive comparison, taking the first hit when
            // names repeat, and the hit is then re-read by its Id with the context.
            if (Guid.TryParse(connectorConfigurationName, out var configurationId))
            {
                configuration =
                    await m_configurationRepository.GetConfigurationByIdAsync(configurationId, context, cancellationToken);
            }
            else
            {
                var configurations = await m_configurationRepository.GetAllConfigurationsAsync(cancellationToken);
                configuration = configurations.FirstOrDefault(c => c.Name == connectorConfigurationName);
                if (configuration != null)
                {
                    configuration = await m_configurationRepository.GetConfigurationByIdAsync(configuration.Id, context, cancellationToken);
                }
            }

            // Reaching here with null means neither the id lookup nor the name search found a
            // configuration; the thrown message is returned as a 400.
            if (configuration == null)
            {
                throw new Exception($"Connector configuration with name '{connectorConfigurationName}' does not exist");
            }

            // Operation availability is decided per configuration by this identifier; when
            // disabled, the response is 403 with code CS-Operation-Not-Available.
            if (!m_metadataAvailabilityService.IsAvailable("27B93D0B-433E-4D35-ABE9-7A8510882C96", configuration))
            {
                return StatusCode(403, new ODataError
                {
                    ErrorCode = "CS-Operation-Not-Available",
                    Message =
                        $"Operation 'CheckUserCredentials' is not available on configuration '{configuration.Name}'"
                });
            }

            // Identifier must equal the one checked above; DeclaringType names the nested UsersV2
            // type with '+' as in reflection type names.
            var assemblyMetadata = new AssemblyMethodMetadata
            {
                Name = "CheckUserCredentials",
                Identifier = "27B93D0B-433E-4D35-ABE9-7A8510882C96",
                DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UsersV2"
            };

            var operationRuntimeConfiguration = new OperationRuntimeConfiguration();
            operationRuntimeConfiguration.Operation = assemblyMetadata;

            // Maps the operation's "input" argument from the "input" variable of the serialized
            // parameters; breakOnError gets a mapping only if the caller sent that key.
            operationRuntimeConfiguration.InputRuntimeValues =
                new List<InputParameterRuntimeValue>
                {
                    new()
                    {
                        Name = "input",
                        Mode = RuntimeMode.VariableMapping,
                        MappingExpression = "input"
                    }
                };

            if (actionParameters.ContainsKey("breakOnError"))
            {
                operationRuntimeConfiguration.InputRuntimeValues.Add(new InputParameterRuntimeValue
                    {
                        Name = "breakOnError",
                        Mode = RuntimeMode.VariableMapping,
                        MappingExpression = "breakOnError"
                    });
            }


            // Blocks this request until the executor replies. The Parameters JSON is the full
            // action parameter dictionary, and OperationInformation is the runtime configuration
            // encoded to Base64 with the known types.
            var message = await m_executionQueueService.AddSynchronousRequestAndWaitForResponse
            (
                new ExecutionRequestMessage
                {
                    OperationInformation = operationRuntimeConfiguration.ToBase64(m_knownTypeRepository.KnownTypes),
                    Parameters = JsonSerializer.Serialize(actionParameters),
                    CorrelationId = context.CorrelationId,
                    ConnectorId = configuration.Id,
                    FlowUser = "OData API",
                    TargetName = "Message",
                    CreationTime = DateTime.UtcNow
                },
                context,
                cancellationToken
            );

            // A queue-level failure is reported with the queue's error message; operation-level
            // failure is checked separately after deserialization.
            if (message.HasFailed)
            {
                return BadRequest(new ODataError { Message = message.ErrorMessage, ErrorCode = "CS-Generic" });
            }

            // Takes the "Message" property of the reply, matching the TargetName set on the
            // request, and deserializes it into the output type; malformed replies throw into the
            // catch.
            var response = JsonNode.Parse(message.Response)!["Message"];
            var output = JsonSerializer.Deserialize<CheckUserCredentialsOutput>(response!)!;

            if (output.HasFailed)
            {
                // A reply with HasFailed set becomes a 400 carrying the operation's own error code
                // and message instead of CS-Generic.
                return BadRequest(new ODataError { ErrorCode = output.ErrorCode.ToString(), Message = output.ErrorMessage });
            }

            return Ok(output);
        }
        catch (Exception error)
        {
            // Any exception raised in the steps above, such as a failed lookup or parse, is
            // answered with 400 and the exception's message.
            return BadRequest(new ODataError { Message = error.Message, ErrorCode = "CS-Generic" });
        }
        
    }

    /// <summary>
    /// Declares the OData action and its parameters: breakOnError is the only optional one, and the
    /// return type is the private output class.
    /// </summary>
    internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
    {
        var action = odataBuilder.Action("CheckUserCredentials");
        
        action.Parameter<CheckUserCredentialsInput>("input");
        action.Parameter<bool>("breakOnError").Optional();
        action.Parameter<string>("connectorConfiguration");
        action.Returns<CheckUserCredentialsOutput>();
    }

    /// <summary>
    /// Reply shape read from the "Message" node; the 200 response returns this object as is,
    /// including Results.
    /// </summary>
    private class CheckUserCredentialsOutput
    {
        public bool HasFailed { get; set; }

        public string ErrorCode { get; set; }

        public bool Results { get; set; }

        public string ErrorMessage { get; set; } = string.Empty;
    }
}
