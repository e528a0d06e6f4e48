/*
 * Runs the UsersV2 CheckIfUserExistsByCommonName operation through an OData POST action and
 * returns its output in the same HTTP response. Action first validates the bound parameters and
 * checks that the execution queue accepts messages. It then resolves the caller's partner from the
 * "Partner" claim and a connector configuration from "connectorConfiguration", and confirms the
 * operation is enabled there. After that it queues an ExecutionRequestMessage, awaits the reply
 * and unwraps its "Message" node into the private output type. AddToModelBuilder declares the same
 * parameters in the OData model, so their names must match the keys Action reads.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.OData;
using Microsoft.OData.ModelBuilder;
using Elberix.Connector.Service.Core;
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

namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods;

/// <summary>
/// Callers authenticate through these named schemes; Action then depends on the resulting principal
/// carrying a "Partner" claim.
/// </summary>
[Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
public class CheckIfUserExistsByCommonName : ODataController
{
    private readonly IExecutionQueueService m_executionQueueService;
    private readonly IPartnerManagementQueueService m_PartnerManagementQueueService;
    private readonly IKnownTypeRepository m_knownTypeRepository;
    private readonly IRequestContextFactory m_requestContextFactory;
    private readonly IMetadataAvailabilityService<ADConnectorConfiguration> m_metadataAvailabilityService;
    private readonly IConfigurationRepository<ADConnectorConfiguration> m_configurationRepository;

    public CheckIfUserExistsByCommonName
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

    [HttpPost("api/UserMethods.svc/CheckIfUserExistsByCommonName")]
    public async Task<IActionResult> Action
    (
        ODataActionParameters actionParameters,
        CancellationToken cancellationToken
    )
    {
        try
        {
            // Binding errors from every model-state entry are flattened into one detail list; each
            // detail prefers the exception text over the plain error message and leaves its own
            // code empty.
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

            // Checked before any partner or configuration lookup, so a saturated queue costs
            // nothing further; the 503 carries a Retry-After of five seconds.
            var queueStatus = m_executionQueueService.GetQueueStatus();
            if (!queueStatus.AcceptsMessages)
            {
                Response.Headers.RetryAfter = "5";
                return StatusCode(503, new ODataError { ErrorCode = "CS-Busy", Message = queueStatus.StatusMessage });
            }

            // The dictionary indexer throws when the key is absent, and the cast throws for a
            // non-string value; both end in the catch below as a 400.
            var connectorConfigurationName = (string)actionParameters["connectorConfiguration"];

            // First throws when no "Partner" claim exists, and Guid.Parse throws for text that is
            // not a GUID, so such a caller also gets a 400 from the catch.
            var partnerIdClaim = User.Claims.First(c => c.Type == "Partner").Value;
            var partnerId = Guid.Parse(partnerIdClaim);

            var partner = await m_PartnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);

            var context = m_requestContextFactory.CreateContext(Guid.NewGuid(), partner, cancellationToken);

            ADConnectorConfiguration? configuration = null;

            // The parameter may be an id or a name. A value like "Sales AD" fails TryParse, so all
            // configurations are listed and the first whose Name equals it exactly, case included,
            // is taken. That match is then loaded again by Id through the context-aware call, so
            // both branches end with the same lookup. A GUID-shaped string is only ever treated as
            // an id.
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

            // Either branch can leave this null; the catch turns the exception into a 400 carrying
            // this text, whether an id or a name was given.
            if (configuration == null)
            {
                throw new Exception($"Connector configuration with name '{connectorConfigurationName}' does not exist");
            }

            // Uses the same identifier string as the metadata below; a disabled operation yields
            // 403 rather than 400.
            if (!m_metadataAvailabilityService.IsAvailable("7063476D-F3C7-4AFE-AFAB-D1CD82983D11", configuration))
            {
                return StatusCode(403, new ODataError
                {
                    ErrorCode = "CS-Operation-Not-Available",
                    Message =
                        $"Operation 'CheckIfUserExistsByCommonName' is not available on configuration '{configuration.Name}'"
                });
            }

            var assemblyMetadata = new AssemblyMethodMetadata
            {
                Name = "CheckIfUserExistsByCommonName",
                Identifier = "7063476D-F3C7-4AFE-AFAB-D1CD82983D11",
                DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UsersV2"
            };

            var operationRuntimeConfiguration = new OperationRuntimeConfiguration();
            operationRuntimeConfiguration.Operation = assemblyMetadata;

            // The operation's "input" parameter is bound by variable mapping to the "input" key of
            // the serialized action parameters. breakOnError is mapped the same way only when the
            // caller supplied it, matching its optional declaration in AddToModelBuilder.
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


            // Awaits the finished execution rather than returning a job handle. The whole
            // parameter dictionary, connectorConfiguration included, becomes the message
            // parameters, and the operation description is Base64-encoded using the known types.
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

            if (message.HasFailed)
            {
                return BadRequest(new ODataError { Message = message.ErrorMessage, ErrorCode = "CS-Generic" });
            }

            // The reply is JSON whose "Message" property holds the operation output, matching
            // TargetName above; a reply that fails to parse or deserialize throws into the catch.
            var response = JsonNode.Parse(message.Response)!["Message"];
            var output = JsonSerializer.Deserialize<CheckIfUserExistsByCommonNameOutput>(response!)!;

            if (output.HasFailed)
            {
                return BadRequest(new ODataError { ErrorCode = output.ErrorCode.ToString(), Message = output.ErrorMessage });
            }

            return Ok(output);
        }
        catch (Exception error)
        {
            // Every exception above, including a missing configuration or partner claim, becomes a
            // 400 with code CS-Generic and the exception's message.
            return BadRequest(new ODataError { Message = error.Message, ErrorCode = "CS-Generic" });
        }
        
    }

    /// <summary>
    /// Registers the action under the route's name. input and connectorConfiguration are declared
    /// without Optional, while breakOnError is optional, which is why Action checks ContainsKey
    /// only for breakOnError.
    /// </summary>
    internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
    {
        var action = odataBuilder.Action("CheckIfUserExistsByCommonName");
        
        action.Parameter<CheckIfUserExistsByCommonNameInput>("input");
        action.Parameter<bool>("breakOnError").Optional();
        action.Parameter<string>("connectorConfiguration");
        action.Returns<CheckIfUserExistsByCommonNameOutput>();
    }

    /// <summary>
    /// Shape of the operation reply. HasFailed, ErrorCode and ErrorMessage drive the error branch;
    /// on success the whole object, Results included, is returned with 200.
    /// </summary>
    private class CheckIfUserExistsByCommonNameOutput
    {
        public bool HasFailed { get; set; }

        public string ErrorCode { get; set; }

        public bool Results { get; set; }

        public string ErrorMessage { get; set; } = string.Empty;
    }
}
