/*
 * Offers the Active Directory password-change operation as an OData POST action that waits for the
 * executor to finish. Action checks binding results and whether the execution queue is accepting
 * messages. It identifies the calling partner, then selects the connector configuration by id or
 * by name. It confirms the operation is enabled for that configuration, then sends a synchronous
 * execution request and translates the reply into an OData success or error. AddToModelBuilder
 * publishes the action signature whose parameter names Action depends on.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.Extensions.Primitives;
using Microsoft.OData.ModelBuilder;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Microsoft.OData;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using System.Text.Json;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using System.Security.Claims;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.Execution;
using System.Text.Json.Nodes;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods
{  
    /// <summary>
    /// Either listed authentication scheme may supply the principal. Action expects that principal
    /// to hold a Partner claim whose value is a GUID.
    /// </summary>
    [Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
    [Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
    public class ChangeUserPassword : ODataController
    {
        private IExecutionQueueService _executionQueueService;
        private IPartnerManagementQueueService _partnerManagementQueueService;
        private IKnownTypeRepository _knownTypeRepository;
        private IRequestContextFactory _requestContextFactory;        
        private IMetadataAvailabilityService<ADConnectorConfiguration> _metadataAvailabilityService;        
        private IConfigurationRepository<ADConnectorConfiguration> _configurationRepository;

        public ChangeUserPassword(IExecutionQueueService executionQueueService, IPartnerManagementQueueService partnerManagementQueueService, IKnownTypeRepository knownTypeRepository, IRequestContextFactory requestContextFactory, IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService, IConfigurationRepository<ADConnectorConfiguration> configurationRepository)
        {
            _executionQueueService = executionQueueService;
            _partnerManagementQueueService = partnerManagementQueueService;
            _knownTypeRepository = knownTypeRepository;
            _requestContextFactory = requestContextFactory;
            _metadataAvailabilityService = metadataAvailabilityService;
            _configurationRepository = configurationRepository;
        }

        [HttpPost("api/UserMethods.svc/ChangeUserPassword")]
        public async Task<IActionResult> Action(ODataActionParameters actionParameters, CancellationToken cancellationToken)
        {
            // Runs outside the try block so invalid bodies get CS-InvalidInput with one detail per
            // binding error. A detail prefers the exception text when binding threw.
            if (!ModelState.IsValid)
            {
                List<ODataErrorDetail> details = new List<ODataErrorDetail>();

                foreach (var (key, entry) in ModelState)
                    details.AddRange(entry.Errors.Select(er => new ODataErrorDetail { ErrorCode = "", Message = er.Exception?.Message ?? er.ErrorMessage }));

                return BadRequest(new ODataError
                {
                    Message = "Invalid input",
                    ErrorCode = "CS-InvalidInput",
                    Details = details
                });
            }

            try
            {
                // A queue that refuses messages yields 503 with Retry-After 5 (seconds) before any
                // lookup is made.
                var status = _executionQueueService.GetQueueStatus();
                if (!status.AcceptsMessages)
                {
                    Response.Headers.RetryAfter = new StringValues("5");
                    return StatusCode(503, new ODataError { ErrorCode = "CS-Busy", Message = status.StatusMessage });
                }

                var connectorConfiguration = (string)actionParameters["connectorConfiguration"];

                // A missing Partner claim or a non-GUID claim value throws here and is reported
                // through the catch block as CS-Generic.
                Guid partnerId = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);
                var partner = await _partnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);
                var context = _requestContextFactory.CreateContext(Guid.NewGuid(), partner, cancellationToken);

                // Get connector configuration
                ADConnectorConfiguration? configuration = null;
                // A GUID string selects by id directly. A name scans all configurations with an
                // exact ordinal comparison, takes the first match, and reloads it by id with the
                // request context, so both paths yield the same kind of object.
                if (Guid.TryParse(connectorConfiguration, out Guid parsedGuid))
                {
                    configuration = await _configurationRepository.GetConfigurationByIdAsync(parsedGuid, context, cancellationToken);
                }
                else
                {
                    var configurations = await _configurationRepository.GetAllConfigurationsAsync(cancellationToken);
                    configuration = configurations.FirstOrDefault(c => c.Name == connectorConfiguration);
                    if (configuration != null)
                    {
                        configuration = await _configurationRepository.GetConfigurationByIdAsync(configuration.Id, context, cancellationToken);
                    }
                }

                // The text says "name" even when the caller passed a GUID, because it quotes the
                // parameter as given.
                if (configuration == null)
                {
                    throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");
                }

                // Must use the same identifier as operationMetadata below. A negative answer ends
                // the request with 403 and nothing is queued.
                if (_metadataAvailabilityService.IsAvailable("FA1C7D6C-165E-4B2F-BC11-1BB403EE8EC2", configuration) == false)
                {
                    return StatusCode(403, new ODataError { ErrorCode = "CS-Operation-Not-Available", Message = $"Operation 'ChangeUserPassword' is not available on configuration '{configuration.Name}'" });
                }

                var operationMetadata = new AssemblyMethodMetadata { Name = "ChangeUserPassword", Identifier = "FA1C7D6C-165E-4B2F-BC11-1BB403EE8EC2", DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UsersV2" };
                var operationExecutionInformation = new OperationRuntimeConfiguration
                {
                    Operation = operationMetadata,
                    InputRuntimeValues = new List<InputParameterRuntimeValue>
                        {
                            new InputParameterRuntimeValue { Name = "input", Mode = Shared.DesignTime.Model.RuntimeMode.VariableMapping, MappingExpression = "input" }
                        }
                };
                // The optional breakOnError mapping is included only if the caller supplied it,
                // mirroring Optional() in AddToModelBuilder.
                if (actionParameters.ContainsKey("breakOnError"))
                {
                    operationExecutionInformation.InputRuntimeValues.Add(new InputParameterRuntimeValue { Name = "breakOnError", Mode = Shared.DesignTime.Model.RuntimeMode.VariableMapping, MappingExpression = "breakOnError" });
                }

                // Ship to executor (via the queues)
                ExecutionResponseMessage result = await _executionQueueService.AddSynchronousRequestAndWaitForResponse(new ExecutionRequestMessage
                {
                    OperationInformation = OperationRuntimeConfigurationUtils.ToBase64(operationExecutionInformation, _knownTypeRepository.KnownTypes),
                    Parameters = JsonSerializer.Serialize(actionParameters),
                    CorrelationId = context.CorrelationId,
                    ConnectorId = configuration.Id,
                    FlowUser = "OData API",
                    TargetName = "Message",
                    CreationTime = DateTime.UtcNow
                },
                context,
                cancellationToken);

                // A failed round trip returns its error message directly. Otherwise the inner
                // OperationResult is inspected for an operation-level failure.
                if (result.HasFailed)
                {
                    return BadRequest(new ODataError { Message = result.ErrorMessage, ErrorCode = "CS-Generic" });
                }
                else
                {
                    // Message is the property named by TargetName in the request. Its JSON is
                    // deserialized as the OperationResult the action declares as its return type.
                    var innerResult = JsonNode.Parse(result.Response)["Message"];
                    var actionResult = JsonSerializer.Deserialize<OperationResult>(innerResult);
                    if (actionResult.HasFailed)
                    {
                        return BadRequest(new ODataError { ErrorCode = actionResult.ErrorCode.ToString(), Message = actionResult.ErrorMessage });
                    }
                    else
                    {
                        return Ok(actionResult);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from lookups, casts, parsing or the queue call ends here as a 400
                // with the exception message.
                return BadRequest(new ODataError { Message = e.Message, ErrorCode = "CS-Generic" });
            }
        }

        /// <summary>
        /// Declares input, optional breakOnError and connectorConfiguration; renaming any of them
        /// requires matching changes in Action.
        /// </summary>
        internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
        {
            var binding = odataBuilder.Action("ChangeUserPassword");
            binding.Parameter<Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations.UsersV2.ChangeUserPasswordInput>("input");
            binding.Parameter<bool>("breakOnError").Optional();
            binding.Parameter<string>("connectorConfiguration");
            binding.Returns<Elberix.Connector.Service.Core.Areas.Execution.Model.OperationResult>();
        }
    }
}
