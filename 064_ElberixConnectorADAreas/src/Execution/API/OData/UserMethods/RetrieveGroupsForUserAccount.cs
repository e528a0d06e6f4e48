/*
 * Exposes the RetrieveGroupsForUserAccount operation as a POST OData action that executes
 * synchronously on a connector configuration. Action takes each request through validation, a
 * queue-capacity check, partner and configuration lookup and an availability check before it
 * submits the request. It then awaits the queued execution and unwraps its Message payload into
 * the nested output type, which adds the found groups to the success flag and error fields.
 * AddToModelBuilder advertises that same output type and the parameter names Action reads.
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
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.Execution;
using Elberix.Connector.ApiConnector.Shared;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Operations.Model;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods;

/// <summary>
/// Both attributes' schemes are merged into one policy, so a request authenticated by either
/// handler is accepted. The Partner claim read later is expected to come from this authentication.
/// </summary>
[Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
public class RetrieveGroupsForUserAccount : ODataController
{
    /// <summary>
    /// All six dependencies come from the constructor; the execution queue service is used both for
    /// the capacity check and for the blocking submit.
    /// </summary>
    private readonly IExecutionQueueService executionQueueService;
    private readonly IPartnerManagementQueueService partnerManagementQueueService;

    private readonly IKnownTypeRepository knownTypeRepository;
    private readonly IRequestContextFactory requestContextFactory;
    private readonly IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService;

    private readonly IConfigurationRepository<ADConnectorConfiguration> configurationRepository;



    public RetrieveGroupsForUserAccount(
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
    /// A response is 400 for invalid input, execution failure, operation failure or any exception,
    /// 503 when the queue is busy, and 403 when the operation is not available. Success is 200 with
    /// the group output.
    /// </summary>
    [HttpPost("api/UserMethods.svc/RetrieveGroupsForUserAccount")]
    public async Task<IActionResult> Action(ODataActionParameters actionParameters, CancellationToken cancellationToken)
    {
        
        try
        {
            
            // Every error of every model-state entry becomes one ODataErrorDetail, preferring an
            // exception's message over the plain error message.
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

            // The capacity check happens before any lookup, so a refused call costs no partner or
            // configuration query. The client is told to retry after five seconds.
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

            // A missing connectorConfiguration key makes the indexer throw, which the catch turns
            // into a CS-Generic 400.
            var connectorConfiguration = (string)actionParameters["connectorConfiguration"]!;
            
            // First throws when the identity carries no Partner claim, and Guid.Parse throws on a
            // malformed value; the catch handles both.
            var partnerId = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);
            var partner = await partnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);
            var context = requestContextFactory.CreateContext(Guid.NewGuid(), partner, cancellationToken);

            ADConnectorConfiguration? configuration = null;
            // For example, a Guid string selects the configuration by Id, while "Prod" is looked
            // up by name.
            if (Guid.TryParse(connectorConfiguration, out var id))
            {
                configuration = await configurationRepository.GetConfigurationByIdAsync(id, context, cancellationToken);
            }
            else
            {
                // Names compare with case-sensitive ==, and the first match in the returned order
                // is used. Its Id is then reloaded through GetConfigurationByIdAsync with the
                // request context, so both branches end in the same call.
                var allConfigurations =
                    await configurationRepository.GetAllConfigurationsAsync(cancellationToken);
                configuration = allConfigurations.FirstOrDefault(c => c.Name == connectorConfiguration);
                if (configuration is not null)
                {
                    configuration = await configurationRepository.GetConfigurationByIdAsync(configuration.Id, context, cancellationToken);
                }
            }

            // Reached both when an Id has no configuration and when no name matches; the message
            // always mentions the name and is returned as a 400 by the catch.
            if (configuration is null)
            {
                throw new Exception(
                    $"Connector configuration with name '{connectorConfiguration}' does not exist");
            }

            // Uses the same identifier string as executionMetadata below, so the check and the
            // executed operation stay matched.
            if (!metadataAvailabilityService.IsAvailable(
                    "DD957F16-62F2-449E-A5EB-8AED6EFAD165", configuration))
            {
                return StatusCode(403, new ODataError
                {
                    ErrorCode = "CS-Operation-Not-Available",
                    Message =
                        $"Operation 'RetrieveGroupsForUserAccount' is not available on configuration '{configuration.Name}'"
                });
            }

            var executionMetadata = new AssemblyMethodMetadata
            {
                Name = "RetrieveGroupsForUserAccount",
                Identifier = "DD957F16-62F2-449E-A5EB-8AED6EFAD165",
                DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UsersV2"
            };
            // The "input" mapping reuses the action parameter name, which is also a key of the
            // serialized Parameters JSON.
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
            // breakOnError is optional in the model, so its mapping is added only when the caller
            // supplied it.
            if (actionParameters.ContainsKey("breakOnError"))
            {
                runtimeConfiguration.InputRuntimeValues.Add(new InputParameterRuntimeValue
                {
                    Name = "breakOnError",
                    Mode = Elberix.Connector.Shared.DesignTime.Model.RuntimeMode.VariableMapping,
                    MappingExpression = "breakOnError"
                });
            }
            
           // Blocks until the queued execution answers. TargetName "Message" names the property
           // the result is read from below.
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

            // The queued execution failed before any operation result existed.
            if (response.HasFailed)
            {
                return BadRequest(new ODataError { Message = response.ErrorMessage,ErrorCode = "CS-Generic" });
            }

            // A Message property missing from the JSON leads to a null result, and the HasFailed
            // access throws into the catch.
            var operationResultJson = System.Text.Json.Nodes.JsonNode.Parse(response.Response!)!["Message"];
            var operationResult =
                System.Text.Json.JsonSerializer.Deserialize<RetrieveGroupsForUserAccountOutput>(operationResultJson!);
            if (operationResult!.HasFailed)
            {
                // The output type holds ErrorCode as a string, so its ToString returns the same
                // text unchanged.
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
    /// Registers the action with RetrieveGroupsForUserAccountInput as input, an optional
    /// breakOnError and a connectorConfiguration string. The declared return type is the nested
    /// output class, which has no Data annotations.
    /// </summary>
    internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
    {
        var operation = odataBuilder.Action("RetrieveGroupsForUserAccount");
        operation.Parameter<Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations.UsersV2.RetrieveGroupsForUserAccountInput>("input");
        operation.Parameter<bool>("breakOnError").Optional();
        operation.Parameter<string>("connectorConfiguration");
        operation.Returns<RetrieveGroupsForUserAccountOutput>();
    }
    /// <summary>
    /// The shape of the Message payload for this operation. System.Text.Json matches property names
    /// case-sensitively by default, so the payload must use these exact names. Results holds the
    /// groups of the user account, and ErrorMessage defaults to empty when the payload omits it.
    /// </summary>
    private class RetrieveGroupsForUserAccountOutput
    {
        public bool HasFailed { get; set; }
        public string ErrorCode { get; set; }
        public List<ADGroupDetail> Results { get; set; }
        public string ErrorMessage { get; set; } = string.Empty;
    }

}
