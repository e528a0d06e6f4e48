/*
 * Exposes an OData action that runs the "UpdateGroup" operation through the execution queue and
 * waits for its result. Action validates the input, returns 503 while the queue refuses messages,
 * and gets the partner from the caller's "Partner" claim. It then loads a connector configuration
 * by GUID or by name and checks that the operation is available on it. Next it builds the runtime
 * configuration and sends it with the serialized parameters as a synchronous request. Finally it
 * unwraps the "Message" part of the response into an OperationResult. AddToModelBuilder declares
 * the parameters that Action reads by key.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.OData;
using Microsoft.OData.Edm;
using Microsoft.OData.ModelBuilder;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Shared.Execution;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.GroupMethods
{
    /// <summary>
    /// Update an existing group. Only supplied properties will be updated.
    /// </summary>
    /// <param name="distinguishedName">
    /// <para>Distinguished name of the group to update.</para>
    /// <para>Example CN=ABCGroup,OU=Groups,DC=example,DC=com.</para>
    /// </param>
    /// <param name="propertiesToSet">
    /// <para>The properties to update on the group.</para>
    /// </param>
    [Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
    [Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
    public class UpdateGroup : ODataController
    {
        private readonly IExecutionQueueService executionQueueService;
        private readonly IPartnerManagementQueueService partnerManagementQueueService;
        private readonly IKnownTypeRepository knownTypeRepository;
        private readonly IRequestContextFactory requestContextFactory;
        private readonly IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService;
        private readonly IConfigurationRepository<ADConnectorConfiguration> configurationRepository;

        public UpdateGroup(IExecutionQueueService executionQueueService, IPartnerManagementQueueService partnerManagementQueueService, IKnownTypeRepository knownTypeRepository, IRequestContextFactory requestContextFactory, IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService, IConfigurationRepository<ADConnectorConfiguration> configurationRepository)
        {
            this.executionQueueService = executionQueueService;
            this.partnerManagementQueueService = partnerManagementQueueService;
            this.knownTypeRepository = knownTypeRepository;
            this.requestContextFactory = requestContextFactory;
            this.metadataAvailabilityService = metadataAvailabilityService;
            this.configurationRepository = configurationRepository;
        }

        [HttpPost("api/GroupMethods.svc/UpdateGroup")]
        public async Task<IActionResult> Action(ODataActionParameters actionParameters, CancellationToken cancellationToken)
        {
            try
            {
                // Every error of every model-state entry becomes one detail, with an empty code
                // and the exception message preferred over the plain error message.
                if (!ModelState.IsValid)
                {
                    var errors = new List<ODataErrorDetail>();
                    foreach (var (key, modelStateEntry) in ModelState)
                    {
                        errors.AddRange(modelStateEntry.Errors.Select(er => new ODataErrorDetail { ErrorCode = "", Message = er.Exception?.Message ?? er.ErrorMessage }));
                    }
                    return BadRequest(new ODataError { Message = "Invalid input", ErrorCode = "CS-InvalidInput", Details = errors });
                }

                var queueStatus = executionQueueService.GetQueueStatus();
                // This check comes before any partner or configuration lookup, so a busy queue is
                // reported without extra work; Retry-After tells the client to wait five seconds.
                if (!queueStatus.AcceptsMessages)
                {
                    Response.Headers.RetryAfter = "5";
                    return StatusCode(503, new ODataError { ErrorCode = "CS-Busy", Message = queueStatus.StatusMessage });
                }

                // The dictionary indexer throws if the key is absent, and the catch below turns
                // that into a 400 with code "CS-Generic".
                string connectorConfiguration = (string)actionParameters["connectorConfiguration"];

                // First throws when no "Partner" claim exists and Guid.Parse throws on a malformed
                // value; both also end in the generic 400.
                Guid partnerGuid = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);
                IPartner partner = await partnerManagementQueueService.GetPartnerById(partnerGuid, cancellationToken);

                // A fresh GUID per request becomes the correlation id later put on the execution
                // request.
                var context = requestContextFactory.CreateContext(Guid.NewGuid(), partner, cancellationToken);

                ADConnectorConfiguration configuration = null;
                // A value that parses as a GUID is looked up only as an id, with no fallback to a
                // name match.
                if (Guid.TryParse(connectorConfiguration, out Guid configurationGuid))
                {
                    configuration = await configurationRepository.GetConfigurationByIdAsync(configurationGuid, context, cancellationToken);
                }
                else
                {
                    // Example: "Prod" is not a GUID, so the configuration named "Prod" is found in
                    // the full list and then loaded again by its Id with the request context.
                    var allConfigurations = await configurationRepository.GetAllConfigurationsAsync(cancellationToken);
                    configuration = allConfigurations.FirstOrDefault(c => c.Name == connectorConfiguration);
                    if (configuration != null)
                    {
                        configuration = await configurationRepository.GetConfigurationByIdAsync(configuration.Id, context, cancellationToken);
                    }
                }

                // Either lookup path can leave this null; the thrown exception becomes a 400
                // "CS-Generic" whose message says "name" even when a GUID was given.
                if (configuration == null)
                {
                    throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");
                }

                // This identifier must stay identical to the Identifier in the operation metadata
                // below.
                if (!metadataAvailabilityService.IsAvailable("58B9F790-70C5-4EEB-B9E2-C0E4ABFC1780", configuration))
                {
                    return StatusCode(403, new ODataError { ErrorCode = "CS-Operation-Not-Available", Message = $"Operation 'UpdateGroup' is not available on configuration '{configuration.Name}'" });
                }

                // DeclaringType uses '+' to name GroupsV2 as a type nested in
                // ActiveDirectoryOperations.
                AssemblyMethodMetadata operation = new AssemblyMethodMetadata
                {
                    Name = "UpdateGroup",
                    Identifier = "58B9F790-70C5-4EEB-B9E2-C0E4ABFC1780",
                    DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+GroupsV2"
                };

                var rt = new OperationRuntimeConfiguration();
                rt.Operation = operation;

                // "input" is always mapped by variable name, and its value comes from the action
                // parameters serialized into the request.
                rt.InputRuntimeValues = new List<InputParameterRuntimeValue>
                {
                    new InputParameterRuntimeValue { Name = "input", Mode = RuntimeMode.VariableMapping, MappingExpression = "input" }
                };

                // breakOnError is declared Optional in the model, so it is mapped only when the
                // caller actually sent it.
                if (actionParameters.ContainsKey("breakOnError"))
                {
                    rt.InputRuntimeValues.Add(new InputParameterRuntimeValue { Name = "breakOnError", Mode = RuntimeMode.VariableMapping, MappingExpression = "breakOnError" });
                }

                // Send the actual execution request to the runtime
                var executionResult = await executionQueueService.AddSynchronousRequestAndWaitForResponse(new ExecutionRequestMessage
                {
                    OperationInformation = OperationRuntimeConfigurationUtils.ToBase64(rt, knownTypeRepository.KnownTypes),
                    Parameters = JsonSerializer.Serialize(actionParameters),
                    CorrelationId = context.CorrelationId,
                    ConnectorId = configuration.Id,
                    FlowUser = "OData API",
                    TargetName = "Message",
                    CreationTime = DateTime.UtcNow
                }, context, cancellationToken);

                // This failure is at queue or runtime level; a failure reported by the operation
                // itself is checked after unwrapping the response.
                if (executionResult.HasFailed)
                {
                    return BadRequest(new ODataError { Message = executionResult.ErrorMessage, ErrorCode = "CS-Generic" });
                }

                // The operation result is read from the response's "Message" property, matching
                // the request's TargetName.
                var messageFromResponse = JsonNode.Parse(executionResult.Response)["Message"];
                var operationResult = JsonSerializer.Deserialize<OperationResult>(messageFromResponse);

                if (operationResult.HasFailed)
                {
                    // The operation's own error code is passed on as text instead of a fixed "CS-"
                    // code.
                    return BadRequest(new ODataError { ErrorCode = operationResult.ErrorCode.ToString(), Message = operationResult.ErrorMessage });
                }

                return Ok(operationResult);
            }
            catch (Exception ex)
            {
                // Every exception, including a cancellation, becomes a 400 with the exception
                // message and code "CS-Generic".
                return BadRequest(new ODataError { Message = ex.Message, ErrorCode = "CS-Generic" });
            }
        }

        /// <summary>Adds this action to the odata model builder</summary>
        internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
        {
            // The action name and the three parameter names must match the route segment and the
            // keys Action reads from actionParameters.
            var action = odataBuilder.Action("UpdateGroup");
            action.Parameter<Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations.GroupsV2.UpdateGroupInput>("input");
            action.Parameter<bool>("breakOnError").Optional();
            action.Parameter<string>("connectorConfiguration");
            action.Returns<OperationResult>();
        }
    }
}
