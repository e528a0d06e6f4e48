/*
 * Exposes the UpdateUserAccount operation as an OData action and runs it synchronously through the
 * execution queue. Action validates the bound model and returns 503 while the queue refuses
 * messages. It then resolves the calling partner and the connector configuration and checks that
 * the operation is available on that configuration. Next it queues a request carrying the
 * serialized operation metadata and action parameters, and waits for the reply. The reply's
 * "Message" node becomes an UpdateUserAccountOutput, and failures are mapped to an ODataError.
 * AddToModelBuilder declares the parameter names that Action reads from its dictionary.
 */
#nullable enable
using System;
using System.Threading.Tasks;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Security.Claims;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Service.Core;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Microsoft.AspNetCore.OData.Formatter;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Shared.Execution;
using Microsoft.OData;
using System.Threading;
using Microsoft.AspNetCore.Authorization;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods
{
    [Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
    [Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
    public class UpdateUserAccount : ODataController
    {
        /// <summary>
        /// Set once by the constructor; the known-type repository is used only when the operation
        /// metadata is encoded.
        /// </summary>
        private IExecutionQueueService _executionQueueService;
        private IPartnerManagementQueueService _partnerManagementQueueService;
        private IKnownTypeRepository _knownTypeRepository;
        private IRequestContextFactory _requestContextFactory;
        private IMetadataAvailabilityService<ADConnectorConfiguration> _metadataAvailabilityService;
        private IConfigurationRepository<ADConnectorConfiguration> _configurationRepository;

        public UpdateUserAccount(IExecutionQueueService executionQueueService, 
                                   IPartnerManagementQueueService partnerManagementQueueService,
                                   IKnownTypeRepository knownTypeRepository,
                                   IRequestContextFactory requestContextFactory,
                                   IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService,
                                   IConfigurationRepository<ADConnectorConfiguration> configurationRepository)
        {
            _executionQueueService = executionQueueService;
            _partnerManagementQueueService = partnerManagementQueueService;
            _knownTypeRepository = knownTypeRepository;
            _requestContextFactory = requestContextFactory;
            _metadataAvailabilityService = metadataAvailabilityService;
            _configurationRepository = configurationRepository;
        }

        [HttpPost($"api/UserMethods.svc/UpdateUserAccount")]
        public async Task<IActionResult> Action(ODataActionParameters actionParameters, CancellationToken cancellationToken)
        {
            try
            {
                // Errors from every model state entry are merged into one list. Each detail
                // carries an empty error code and takes the exception message when there is one,
                // else the error message.
                if (!ModelState.IsValid)
                {
                            List<ODataErrorDetail> errors = new List<ODataErrorDetail>();

                            foreach (var (_, modelStateEntry) in ModelState)
                            {
                                errors.AddRange(
                                    modelStateEntry.Errors.Select(er => new ODataErrorDetail()
                                    {
                                        ErrorCode = "",
                                        Message = er.Exception?.Message ?? er.ErrorMessage
                                    })
                                );
                            }

                            return BadRequest(new ODataError()
                            {
                                Message = "Invalid input",
                                ErrorCode = "CS-InvalidInput",
                                Details = errors
                            });
                }
                // Checked before any partner or configuration lookup, so a busy queue costs no
                // reads. Retry-After tells the caller to try again in 5 seconds.
                var status = _executionQueueService.GetQueueStatus();

                if (!status.AcceptsMessages)
                {
                    Response.Headers.RetryAfter = "5";
                    return StatusCode(503, new ODataError() { ErrorCode = "CS-Busy", Message = status.StatusMessage });
                }

                // A missing key or a non-string value throws here, and the catch below turns it
                // into a 400 with CS-Generic.
                var connectorConfiguration = (string)actionParameters["connectorConfiguration"];

                // A missing "Partner" claim, or a claim value that is not a GUID, throws and also
                // ends as a 400.
                var callingPartnerId = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);

                var partner = await _partnerManagementQueueService.GetPartnerById(callingPartnerId, cancellationToken);

                // Each call gets a new correlation id, which later labels the queued request. The
                // same context is passed to the configuration lookups and to the queue.
                var context = _requestContextFactory.CreateContext(correlationId: Guid.NewGuid(), partner: partner, cancellationToken: cancellationToken);
                ADConnectorConfiguration? config = null;

                // The value is read as either an id or a name.
                // "3f2504e0-4f89-11d3-9a0c-0305e82c3301" takes the id path, while "Main AD" takes
                // the name path.
                if (Guid.TryParse(connectorConfiguration, out var configurationId))
                {
                    config = await _configurationRepository.GetConfigurationByIdAsync(configurationId, context, cancellationToken);
                }
                else
                {
                    var configurations = await _configurationRepository.GetAllConfigurationsAsync(cancellationToken);
                    // The name comparison is exact and case-sensitive, and only the first match is
                    // used. That entry is then fetched again by id with the request context, which
                    // may still return null.
                    config = configurations.FirstOrDefault(c => c.Name == connectorConfiguration);
                    if (config != null)
                    {
                        config = await _configurationRepository.GetConfigurationByIdAsync(config.Id, context, cancellationToken);
                    }
                }

                // Throwing lets the catch build the 400 response, and the message names the value
                // even when it was an id.
                if (config == null)
                {
                    throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");
                }

                // Uses the same identifier that is set on the operation metadata below. If the two
                // differ, availability is checked for a different operation than the one that
                // runs.
                var available = _metadataAvailabilityService.IsAvailable("131CA484-EDA9-4AE6-8228-0A21A27556E0", config);

                if (!available)
                    return StatusCode(403, new ODataError
                    {
                        ErrorCode = "CS-Operation-Not-Available",
                        Message = $"Operation 'UpdateUserAccount' is not available on configuration '{config.Name}'"
                    });

                var operation = new AssemblyMethodMetadata
                {
                    Name = "UpdateUserAccount",
                    Identifier = "131CA484-EDA9-4AE6-8228-0A21A27556E0",
                    DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UsersV2"
                };

                var operationRuntimeConfiguration = new OperationRuntimeConfiguration();
                operationRuntimeConfiguration.Operation = operation;
                // The "input" value is mapped to the action parameter of the same name.
                // breakOnError is mapped only when the caller sent it, because the model marks it
                // optional.
                operationRuntimeConfiguration.InputRuntimeValues = new List<InputParameterRuntimeValue>() { new InputParameterRuntimeValue() { Name = "input", Mode = RuntimeMode.VariableMapping, MappingExpression = "input" } };
                if (actionParameters.ContainsKey("breakOnError"))
                {
                    operationRuntimeConfiguration.InputRuntimeValues.Add(new InputParameterRuntimeValue { Name = "breakOnError", Mode = RuntimeMode.VariableMapping, MappingExpression = "breakOnError" });
                }

                // Parameters holds the whole action dictionary, including connectorConfiguration.
                // TargetName "Message" matches the node read from the reply.
                var response = await _executionQueueService.AddSynchronousRequestAndWaitForResponse(new ExecutionRequestMessage()
                {
                    OperationInformation = OperationRuntimeConfigurationUtils.ToBase64(operationRuntimeConfiguration, _knownTypeRepository.KnownTypes),
                    Parameters = JsonSerializer.Serialize(actionParameters),
                    CorrelationId = context.CorrelationId,
                    ConnectorId = config.Id,
                    FlowUser = "OData API",
                    TargetName = "Message",
                    CreationTime = DateTime.UtcNow,
                }, context, cancellationToken);
                // This is a failure reported by the queue. Failures reported by the operation
                // itself are checked after deserialization.
                if (response.HasFailed)
                {
                    return BadRequest(new ODataError
                    {
                        Message = response.ErrorMessage,
                        ErrorCode = "CS-Generic"
                    });
                }
                var responseDeserialized = JsonNode.Parse(response.Response)["Message"];

                // Uses default serializer options, so the property names in the "Message" node
                // must match UpdateUserAccountOutput exactly, including case.
                var output = JsonSerializer.Deserialize<UpdateUserAccountOutput>(responseDeserialized);

                if (output.HasFailed)
                {
                    return BadRequest(new ODataError { ErrorCode = output.ErrorCode.ToString(), Message = output.ErrorMessage });
                }

                return Ok(output);
            }
            catch (Exception e)
            {
                // Any exception from the steps above becomes a 400 carrying its message and
                // CS-Generic.
                return BadRequest(new ODataError
                {
                    Message = e.Message,
                    ErrorCode = "CS-Generic"
                });
            }
        }

        /// <summary>
        /// The action name and the parameter names "input", "breakOnError" and
        /// "connectorConfiguration" must match the route and the keys Action reads.
        /// </summary>
        internal static void AddToModelBuilder(Microsoft.OData.ModelBuilder.ODataConventionModelBuilder odataBuilder)
        {   
            var action = odataBuilder.Action("UpdateUserAccount");
            action.Parameter<Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations.UpdateUserAccountInput>("input");
            action.Parameter<bool>("breakOnError").Optional();
            action.Parameter<string>("connectorConfiguration");
            action.Returns<UpdateUserAccountOutput>();
        }

        /// <summary>
        /// Results is a string here, and the whole object is returned with 200 when HasFailed is
        /// false.
        /// </summary>
        private class UpdateUserAccountOutput
        {
            public bool HasFailed { get; set; }
            public string ErrorCode { get; set; }
            public string ErrorMessage { get; set; } = string.Empty;
            public string Results { get; set; }
        }        
    }
}

#nullable restore
