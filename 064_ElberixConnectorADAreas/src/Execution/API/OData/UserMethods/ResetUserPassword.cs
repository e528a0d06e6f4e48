/*
 * Exposes the ResetUserPassword operation as a POST OData action and runs it synchronously through
 * the execution queue. A request must pass model validation and a queue-capacity check. The
 * partner is then looked up from the caller's claims and the connector configuration is resolved
 * by Guid or by name. Finally the operation must be available on that configuration, and only then
 * is a request message built, queued and awaited. The Message payload of the queued result is
 * deserialized into an OperationResult and returned as is. AddToModelBuilder declares the action
 * and the parameter names that Action reads, so the two must change together.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.OData;
using Microsoft.OData.ModelBuilder;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.Execution;
using Elberix.Connector.ApiConnector.Shared;
using Elberix.Connector.AD.Areas.Configuration.Model;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods;

/// <summary>
/// Action reads a Partner claim from the identity these schemes produce, so an identity without
/// that claim is rejected with a CS-Generic 400, not a 401.
/// </summary>
[Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
public class ResetUserPassword : ODataController
{
    /// <summary>
    /// The queue service is used twice: once to check capacity and once to submit the request and
    /// await its result.
    /// </summary>
    private readonly IExecutionQueueService executionQueueService;
    private readonly IPartnerManagementQueueService partnerManagementQueueService;

    private readonly IKnownTypeRepository knownTypeRepository;
    private readonly IRequestContextFactory requestContextFactory;
    private readonly IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService;

    private readonly IConfigurationRepository<ADConnectorConfiguration> configurationRepository;



    public ResetUserPassword(
        IExecutionQueueService executionQueueService,
        IPartnerManagementQueueService partnerManagementQueueService,

        IKnownTypeRepository knownTypeRepository,
        IRequestContextFactory requestContextFactory,
        IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService,

        IConfigurationRepository<ADConnectorConfiguration> configurationRepository)
    {
        this.executionQueueService = executionQueueService;
        this.partnerManagementQueueService = partnerManagementQueueService;

        this.knownTypeRepository = knownTypeRepository;
        this.requestContextFactory = requestContextFactory;
        this.configurationRepository = configurationRepository;
        this.metadataAvailabilityService = metadataAvailabilityService;
    }


    /// <summary>
    /// Every outcome carries an ODataError body except success. Invalid input, a failed execution,
    /// a failed operation and any thrown exception give 400. A full queue gives 503 and an
    /// unavailable operation gives 403. Success gives 200 with the OperationResult.
    /// </summary>
    [HttpPost("api/UserMethods.svc/ResetUserPassword")]
    public async Task<IActionResult> Action(ODataActionParameters actionParameters, CancellationToken cancellationToken)
    {
        
        try
        {
            
            // Binding errors from all model-state entries are flattened into one detail list. Each
            // detail takes the exception message when one exists, otherwise the plain error text,
            // and its ErrorCode is left empty.
            if (!ModelState.IsValid)
            {
                var oDataErrorDetails = new List<ODataErrorDetail>();
                
                foreach (var (_, modelState) in ModelState)
                {
                    oDataErrorDetails.AddRange(
                        modelState.Errors.Select(er => new ODataErrorDetail
                        {
                            ErrorCode = "",
                            Message = er.Exception?.Message ?? er.ErrorMessage
                        })
                    );
                }
                return BadRequest(new ODataError
                {
                    Message = "Invalid input",
                    ErrorCode = "CS-InvalidInput",
                    Details = oDataErrorDetails
                });
            }

            // Capacity is checked before any partner or configuration lookup, so a busy queue
            // rejects the call without repository work. Retry-After asks the client to wait five
            // seconds.
            var queueStatus = executionQueueService.GetQueueStatus();

            if (!queueStatus.AcceptsMessages)
            {
                Response.Headers.RetryAfter = "5";
                return StatusCode(503, new ODataError
                {
                    ErrorCode = "CS-Busy",
                    Message = queueStatus.StatusMessage
                });
            }

            // If the key is absent, the dictionary indexer throws and the catch reports a
            // CS-Generic 400.
            var connectorConfiguration = (string)actionParameters["connectorConfiguration"]!;
            
            // A missing Partner claim makes First throw, and a claim value that is not a Guid
            // makes Guid.Parse throw. Both cases end in the catch.
            var partnerId = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);
            var partner = await partnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);
            // The context supplies the CorrelationId later copied into the request message and is
            // passed to every configuration lookup.
            var context = requestContextFactory.CreateContext(Guid.NewGuid(), partner, cancellationToken);

            ADConnectorConfiguration? configuration = null;
            // A value that parses as a Guid is looked up directly as an Id. Any other value, for
            // example "Prod", is matched against configuration names.
            if (Guid.TryParse(connectorConfiguration, out var id))
            {
                configuration = await configurationRepository.GetConfigurationByIdAsync(id, context, cancellationToken);
            }
            else
            {
                // The name match uses case-sensitive == with FirstOrDefault, so among duplicate
                // names the first one returned wins. The match only supplies an Id, which goes
                // through the same context-aware lookup used on the Guid path.
                var allConfigurations =
                    await configurationRepository.GetAllConfigurationsAsync(cancellationToken);
                configuration = allConfigurations.FirstOrDefault(c => c.Name == connectorConfiguration);
                if (configuration is not null)
                {
                    configuration = await configurationRepository.GetConfigurationByIdAsync(configuration.Id, context, cancellationToken);
                }
            }

            // A Guid with no configuration and an unmatched name both reach here. The exception is
            // caught below and its message is returned in a 400.
            if (configuration is null)
            {
                throw new Exception(
                    $"Connector configuration with name '{connectorConfiguration}' does not exist");
            }

            // This identifier is the same string set on executionMetadata below; both must be
            // changed together.
            if (!metadataAvailabilityService.IsAvailable(
                    "38DE5261-D3B1-4C22-A029-E612F9C0CBE5", configuration))
            {
                return StatusCode(403, new ODataError
                {
                    ErrorCode = "CS-Operation-Not-Available",
                    Message =
                        $"Operation 'ResetUserPassword' is not available on configuration '{configuration.Name}'"
                });
            }

            var executionMetadata = new AssemblyMethodMetadata
            {
                Name = "ResetUserPassword",
                Identifier = "38DE5261-D3B1-4C22-A029-E612F9C0CBE5",
                DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UsersV2"
            };
            // The mapping expression reuses the action parameter name "input", which is also a key
            // of the JSON sent in Parameters.
            var runtimeConfiguration = new OperationRuntimeConfiguration
            {
                Operation = executionMetadata,
                InputRuntimeValues =
                new List<InputParameterRuntimeValue>
                {
                    new()
                    {
                        Name = "input",
                        Mode = Elberix.Connector.Shared.DesignTime.Model.RuntimeMode.VariableMapping,
                        MappingExpression = "input"
                    }
                }
            };
            // breakOnError is declared optional in AddToModelBuilder, so it is mapped only when
            // the caller sent it.
            if (actionParameters.ContainsKey("breakOnError"))
            {
                runtimeConfiguration.InputRuntimeValues.Add(new InputParameterRuntimeValue
                {
                    Name = "breakOnError",
                    Mode = Elberix.Connector.Shared.DesignTime.Model.RuntimeMode.VariableMapping,
                    MappingExpression = "breakOnError"
                });
            }
            
           // The call waits for the queued execution to finish. TargetName "Message" matches the
           // property read from the response JSON below.
           var response = await executionQueueService.AddSynchronousRequestAndWaitForResponse(
                new ExecutionRequestMessage
                {
                    OperationInformation = OperationRuntimeConfigurationUtils.ToBase64(runtimeConfiguration,
                        knownTypeRepository.KnownTypes),
                    Parameters = System.Text.Json.JsonSerializer.Serialize(actionParameters),
                    CorrelationId = context.CorrelationId,
                    ConnectorId = configuration.Id,
                    FlowUser = "OData API",
                    TargetName = "Message",
                    CreationTime = DateTime.UtcNow
                }, context, cancellationToken);

            // This is a failure of the queued execution itself, kept apart from a failure reported
            // by the operation's result further down.
            if (response.HasFailed)
            {
                return BadRequest(new ODataError { Message = response.ErrorMessage,ErrorCode = "CS-Generic" });
            }

            // If the JSON has no Message property, the indexer yields null and deserialization
            // gives null. The HasFailed access then throws into the catch.
            var operationResultJson = System.Text.Json.Nodes.JsonNode.Parse(response.Response!)!["Message"];
            var operationResult =
                System.Text.Json.JsonSerializer.Deserialize<OperationResult>(operationResultJson!);
            if (operationResult!.HasFailed)
            {
                // The operation's own ErrorCode is passed through as text instead of a fixed CS
                // code.
                return BadRequest(new ODataError { ErrorCode = operationResult!.ErrorCode.ToString(), Message = operationResult!.ErrorMessage });
            }
            
            return Ok(operationResult);
        }
        catch (Exception ex)
        {
            return BadRequest(new ODataError
            {
                Message = ex.Message,
                ErrorCode = "CS-Generic"
            });
        }
    }
    /// <summary>
    /// Declares the action in the OData model. input binds to ResetUserPasswordInput, breakOnError
    /// may be omitted, and connectorConfiguration carries either a Guid or a name.
    /// </summary>
    internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
    {
        var operation = odataBuilder.Action("ResetUserPassword");
        operation.Parameter<Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations.UsersV2.ResetUserPasswordInput>("input");
        operation.Parameter<bool>("breakOnError").Optional();
        operation.Parameter<string>("connectorConfiguration");
        operation.Returns<Elberix.Connector.Service.Core.Areas.Execution.Model.OperationResult>();
    }
}
