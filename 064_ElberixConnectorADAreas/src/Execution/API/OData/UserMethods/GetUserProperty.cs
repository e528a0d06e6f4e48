/*
 * Handles a POST to api/UserMethods.svc/GetUserProperty. Bound parameters are checked first, and a
 * busy execution queue yields 503 with a retry hint. Then the caller's partner is loaded and the
 * named or identified AD connector configuration is resolved inside a fresh request context. Once
 * the operation is confirmed available, a description keyed by a fixed identifier and the
 * serialized parameters are queued, and the method waits for the answer. Its "Message" part is
 * read into the nested output type and returned, or mapped to a 400.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.OData;
using Microsoft.OData.ModelBuilder;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Elberix.Connector.AD.Areas.Configuration.Model;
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
using Elberix.Connector.Shared.Execution;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods;

[Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
public class GetUserProperty : ODataController
{
    /// <summary>
    /// Besides submitting the execution request and awaiting its reply, the queue service is asked
    /// first for its status, so a busy queue costs no partner or configuration lookup.
    /// </summary>
    private readonly IExecutionQueueService _executionQueueService;
    private readonly IPartnerManagementQueueService _partnerManagementQueueService;
    private readonly IKnownTypeRepository _knownTypeRepository;
    private readonly IRequestContextFactory _requestContextFactory;
    private readonly IMetadataAvailabilityService<ADConnectorConfiguration> _metadataAvailabilityService;
    private readonly IConfigurationRepository<ADConnectorConfiguration> _configurationRepository;

    public GetUserProperty(IExecutionQueueService executionQueueService, IPartnerManagementQueueService partnerManagementQueueService, IKnownTypeRepository knownTypeRepository, IRequestContextFactory requestContextFactory, IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService, IConfigurationRepository<ADConnectorConfiguration> configurationRepository)
    {
        _executionQueueService = executionQueueService;
        _partnerManagementQueueService = partnerManagementQueueService;
        _knownTypeRepository = knownTypeRepository;
        _requestContextFactory = requestContextFactory;
        _metadataAvailabilityService = metadataAvailabilityService;
        _configurationRepository = configurationRepository;
    }

    [HttpPost("api/UserMethods.svc/GetUserProperty")]
    public async Task<IActionResult> Action(ODataActionParameters actionParameters, CancellationToken cancellationToken)
    {
        // The catch at the end maps any exception in this block to a 400 "CS-Generic" with the
        // exception text. Examples are a missing "Partner" claim, a bad Guid, an absent
        // "connectorConfiguration" key, an unknown configuration or cancellation.
        try
        {
            // Errors from every model state key are gathered into one list, each with an empty
            // code, and returned together as "CS-InvalidInput".
            if (!ModelState.IsValid)
            {
                List<ODataErrorDetail> errorDetails = new();

                //Retrieve all detailed validation errors
                foreach ((string key, ModelStateEntry modelstateValue) in ModelState)
                {
                    errorDetails.AddRange(modelstateValue.Errors.Select(er => new ODataErrorDetail { ErrorCode = "", Message = er.Exception?.Message ?? er.ErrorMessage }));
                }

                return BadRequest(new ODataError
                {
                    Message = "Invalid input",
                    ErrorCode = "CS-InvalidInput",
                    Details = errorDetails
                });
            }

            //Check we accept messages
            QueueStatus queueStatus = _executionQueueService.GetQueueStatus();
            // A queue that does not accept messages gives 503 with its own status message, and
            // Retry-After asks the client to wait 5 seconds.
            if (!queueStatus.AcceptsMessages)
            {
                Response.Headers.RetryAfter = "5";

                return StatusCode(503, new ODataError { ErrorCode = "CS-Busy", Message = queueStatus.StatusMessage });
            }

            //Parameters
            string connectorConfiguration = (string)actionParameters["connectorConfiguration"];

            //Get the current partner
            Guid partnerId = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);
            // The partner id comes from the "Partner" claim; without that claim, or with a value
            // that is not a Guid, the request fails through the catch.
            IPartner currentPartner = await _partnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);

            //Create a new request scope
            IRequestContext requestContext = _requestContextFactory.CreateContext(Guid.NewGuid(), currentPartner, cancellationToken);

            //Find the configuration
            ADConnectorConfiguration? cfg = null;
            // Input that parses as a Guid goes only down the id path, so a configuration named in
            // Guid form is unreachable by name.
            if (Guid.TryParse(connectorConfiguration, out Guid tempGuid))
            {
                cfg = await _configurationRepository.GetConfigurationByIdAsync(tempGuid, requestContext, cancellationToken);
            }
            else
            {
                // Loads every configuration to match by name with exact, case-sensitive string
                // equality.
                IList<ADConnectorConfiguration> allConnectors = await _configurationRepository.GetAllConfigurationsAsync(cancellationToken);
                // Only the first name match in repository order is tried. If it does not resolve
                // by id in the partner's request context, cfg becomes null and later same-named
                // configurations are not tried.
                cfg = allConnectors.FirstOrDefault(c => c.Name == connectorConfiguration);
                if (cfg != null)
                {
                    // The re-read by id scopes the configuration to the partner's request context.
                    // The name search above ran without that context.
                    cfg = await _configurationRepository.GetConfigurationByIdAsync(cfg.Id, requestContext, cancellationToken);
                }
            }

            // Reached with null for an unknown id, an unknown name or a match that did not resolve
            // in context. The thrown text says "name" in every case.
            if (cfg == null)
            {
                throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");
            }

            //Check availability of the operation
            if (!_metadataAvailabilityService.IsAvailable("594705C7-213A-43CB-AE8C-DD0059E5DDB1", cfg))
            {
                return StatusCode(403, new ODataError { ErrorCode = "CS-Operation-Not-Available", Message = $"Operation 'GetUserProperty' is not available on configuration '{cfg.Name}'" });
            }

            //Build an operation description
            AssemblyMethodMetadata operationMetadata = new()
            {
                Name = "GetUserProperty",
                Identifier = "594705C7-213A-43CB-AE8C-DD0059E5DDB1",
                DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UsersV2" //Signature is ignored here, the identifier is what ensures we call the right code
            };

            OperationRuntimeConfiguration operationConfiguration = new()
            {
                Operation = operationMetadata
            };

            // Mapping expressions reuse the action parameter keys that also appear in the
            // serialized Parameters JSON. "input" is mapped on every call.
            operationConfiguration.InputRuntimeValues = new List<InputParameterRuntimeValue>
            {
                new InputParameterRuntimeValue
                {
                    Name = "input",
                    Mode = Elberix.Connector.Shared.DesignTime.Model.RuntimeMode.VariableMapping,
                    MappingExpression = "input"
                }
            };

            // The optional breakOnError gets a mapping only when the client included it.
            if (actionParameters.ContainsKey("breakOnError"))
            {
                operationConfiguration.InputRuntimeValues.Add(new InputParameterRuntimeValue
                {
                    Name = "breakOnError",
                    Mode = Elberix.Connector.Shared.DesignTime.Model.RuntimeMode.VariableMapping,
                    MappingExpression = "breakOnError"
                });
            }

            //Execute the action
            ExecutionResponseMessage response = await _executionQueueService.AddSynchronousRequestAndWaitForResponse(
                new ExecutionRequestMessage
                {
                    OperationInformation = OperationRuntimeConfigurationUtils.ToBase64(operationConfiguration, _knownTypeRepository.KnownTypes),
                    Parameters = System.Text.Json.JsonSerializer.Serialize(actionParameters),
                    CorrelationId = requestContext.CorrelationId,
                    ConnectorId = cfg.Id,
                    FlowUser = "OData API",
                    TargetName = "Message",
                    CreationTime = DateTime.UtcNow
                },
                requestContext,
                cancellationToken);

            // Failure of the queued execution itself always yields "CS-Generic". Failure reported
            // by the operation's own output is handled separately below with its own error code.
            if (response.HasFailed)
            {
                return BadRequest(new ODataError { Message = response.ErrorMessage, ErrorCode = "CS-Generic" });
            }

            // Get the message, ignore all else
            System.Text.Json.Nodes.JsonNode responseNode = System.Text.Json.Nodes.JsonNode.Parse(response.Response)!["Message"]!;
            // Only the reply's "Message" property is deserialized, matching TargetName on the
            // request.
            GetUserPropertyOutput result = System.Text.Json.JsonSerializer.Deserialize<GetUserPropertyOutput>(responseNode);

            // Handle task failure
            if (result.HasFailed)
            {
                return BadRequest(new ODataError { ErrorCode = result.ErrorCode.ToString(), Message = result.ErrorMessage });
            }

            // A successful call returns the full output object with HasFailed false and the
            // Results string.
            return Ok(result);
        }
        catch (Exception ex)
        {
            return BadRequest(new ODataError { Message = ex.Message, ErrorCode = "CS-Generic" });
        }
    }

    /// <summary>
    /// Serves both as the target for the reply's "Message" JSON and as the OData return type.
    /// Default System.Text.Json matching is case-sensitive, so the property names must match
    /// exactly.
    /// </summary>
    private class GetUserPropertyOutput
    {
        public bool HasFailed { get; set; }

        public string ErrorCode { get; set; }

        public string Results { get; set; }

        /// <summary>
        /// Defaults to empty when the reply omits ErrorMessage.
        /// </summary>
        public string ErrorMessage { get; set; } = string.Empty;
    }

    /// <summary>
    /// The action name matches the route suffix, and the parameter names match the keys Action
    /// reads.
    /// </summary>
    internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
    {
        var action = odataBuilder.Action("GetUserProperty");
        action.Parameter<Connector.AD.Areas.Operations.ActiveDirectoryOperations.UsersV2.GetUserPropertyInput>("input");
        // Marked Optional, so Action checks ContainsKey before adding its mapping.
        action.Parameter<bool>("breakOnError").Optional();
        action.Parameter<string>("connectorConfiguration");
        action.Returns<GetUserPropertyOutput>();
    }
}
