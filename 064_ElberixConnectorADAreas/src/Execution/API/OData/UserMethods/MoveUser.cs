/*
 * Exposes one OData action that moves a user by sending the operation to the execution queue and
 * awaiting the result. Action checks the bound body, returns 503 while the queue refuses messages,
 * resolves the partner from the caller's claim, finds a connector configuration by id or by name,
 * and returns 403 unless the operation is enabled on it. The operation description and all
 * parameters then travel in one ExecutionRequestMessage, and the reply's "Message" part is read as
 * an OperationResult. AddToModelBuilder declares this action, and Action reads the parameters back
 * by the names declared there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData;
using Microsoft.AspNetCore.OData.Deltas;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.AspNetCore.OData.Query;
using Microsoft.AspNetCore.OData.Results;
using Microsoft.AspNetCore.OData.Routing;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.OData;
using Microsoft.OData.Edm;
using Microsoft.OData.Edm.Vocabularies;
using Microsoft.OData.ModelBuilder;
using Microsoft.OData.UriParser;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Operations;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Generators.API.OData.Services;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Shared.Execution;
using Elberix.Connector.Service.Core.Areas.Metadata;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods {
    /// <summary>
    /// The user these schemes authenticate must carry a "Partner" claim; without it Action ends in
    /// its catch block.
    /// </summary>
    [Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
    [Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
    public class MoveUser : ODataController {
        private Elberix.Connector.Service.Core.Areas.Execution.Services.IExecutionQueueService _executionQueueService;

        private Elberix.Connector.Service.Core.Areas.Partner.Services.IPartnerManagementQueueService _partnerManagementQueueService;

        private Elberix.Connector.Service.Core.IKnownTypeRepository _knownTypeRepository;

        private Elberix.Connector.Service.Core.Areas.Runtime.IRequestContextFactory _requestContextFactory;

        private Elberix.Connector.Service.Core.Areas.Metadata.Services.IMetadataAvailabilityService<Elberix.Connector.AD.Areas.Configuration.Model.ADConnectorConfiguration> _metadataAvailabilityService;

        private Elberix.Connector.Service.Core.Areas.Configuration.Repositories.IConfigurationRepository<Elberix.Connector.AD.Areas.Configuration.Model.ADConnectorConfiguration> _configurationRepository;

        /// <summary>
        /// The injected services are only stored; all of the work happens in Action.
        /// </summary>
        public MoveUser(Elberix.Connector.Service.Core.Areas.Execution.Services.IExecutionQueueService executionQueueService, Elberix.Connector.Service.Core.Areas.Partner.Services.IPartnerManagementQueueService partnerManagementQueueService, Elberix.Connector.Service.Core.IKnownTypeRepository knownTypeRepository, Elberix.Connector.Service.Core.Areas.Runtime.IRequestContextFactory requestContextFactory, Elberix.Connector.Service.Core.Areas.Metadata.Services.IMetadataAvailabilityService<Elberix.Connector.AD.Areas.Configuration.Model.ADConnectorConfiguration> metadataAvailabilityService, Elberix.Connector.Service.Core.Areas.Configuration.Repositories.IConfigurationRepository<Elberix.Connector.AD.Areas.Configuration.Model.ADConnectorConfiguration> configurationRepository) {
            _executionQueueService = executionQueueService;
            _partnerManagementQueueService = partnerManagementQueueService;
            _knownTypeRepository = knownTypeRepository;
            _requestContextFactory = requestContextFactory;
            _metadataAvailabilityService = metadataAvailabilityService;
            _configurationRepository = configurationRepository;
        }

        /// <summary>
        /// The route string must equal the hosting startup's BaseApiUrl followed by the action name
        /// declared in AddToModelBuilder.
        /// </summary>
        [HttpPost("api/UserMethods.svc/MoveUser")]
        public async System.Threading.Tasks.Task<IActionResult> Action([FromBody] Microsoft.AspNetCore.OData.Formatter.ODataActionParameters actionParameters, System.Threading.CancellationToken cancellationToken) {
            // Every exception below becomes a 400 "CS-Generic" carrying its message, whether it
            // comes from parameter access, claim parsing, a failed configuration lookup or
            // cancellation.
            try {
                // If the input isn't valid, don't continue
                if (!ModelState.IsValid) {
                    // Flattens all model-state errors into details, dropping the keys; an
                    // exception's message takes precedence over the plain error text.
                    List<ODataErrorDetail> odataErrorDetails = new List<ODataErrorDetail>();
                    foreach ((string _, var modelStateEntry) in ModelState) {
                        odataErrorDetails.AddRange(modelStateEntry.Errors.Select(er => new ODataErrorDetail() { ErrorCode = "", Message = er.Exception?.Message ?? er.ErrorMessage }));
                    }
                    return BadRequest(new ODataError() { Message = "Invalid input", ErrorCode = "CS-InvalidInput", Details = odataErrorDetails });
                }

                // Checked before the partner and configuration reads, so a full queue is refused
                // cheaply with 503 and Retry-After "5".
                var queueStatus = _executionQueueService.GetQueueStatus();
                if (!queueStatus.AcceptsMessages) {
                    Response.Headers.RetryAfter = "5";
                    return StatusCode(503, new ODataError() { ErrorCode = "CS-Busy", Message = queueStatus.StatusMessage });
                }

                // A missing key throws KeyNotFoundException, and a value that is not a string
                // fails the cast; both lead to a 400.
                string connectorConfiguration = (string)actionParameters["connectorConfiguration"];

                // The claim must exist and hold a GUID, otherwise First or Guid.Parse throws.
                var partnerIdFromJwt = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);
                var partner = await _partnerManagementQueueService.GetPartnerById(partnerIdFromJwt, cancellationToken);

                // The fresh GUID becomes context.CorrelationId, which the queued message carries
                // below.
                var context = _requestContextFactory.CreateContext(Guid.NewGuid(),
                    partner,
                    cancellationToken);

                ADConnectorConfiguration? config = null;

                // Any string in GUID form is looked up only as an id; name matching is not tried,
                // even if the id lookup returns null.
                if (Guid.TryParse(connectorConfiguration, out Guid configId)) {
                    config = await _configurationRepository.GetConfigurationByIdAsync(configId, context, cancellationToken);
                } else {
                    // assume it's the name
                    var allConfigs = await _configurationRepository.GetAllConfigurationsAsync(cancellationToken);
                    // Matching uses exact, case-sensitive equality, and the first same-named
                    // configuration that is visible through the context wins. With entries "HR"
                    // (lookup null) and "HR" (lookup found), the second one is used.
                    foreach (var candidate in allConfigs.Where(c => c.Name == connectorConfiguration)) {
                        config = await _configurationRepository.GetConfigurationByIdAsync(candidate.Id, context, cancellationToken);
                        if (config != null) {
                            break;
                        }
                    }
                }

                // Covers both an id that was not found and a name with no visible match.
                if (config == null) {
                    throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");
                }

                // Check so operation has been enabled on configuration prior executing
                if (!_metadataAvailabilityService.IsAvailable("8DAA67B9-C8C2-4311-88A5-1F871DDFB9FB", config)) {
                    // The same identifier string serves the availability check and the operation
                    // metadata, and the two must stay in step; a disabled operation gets 403 and
                    // nothing is queued.
                    return StatusCode(403, new ODataError() { ErrorCode = "CS-Operation-Not-Available", Message = $"Operation 'MoveUser' is not available on configuration '{config.Name}'" }); // Forbidden
                }

                // "+" is the CLR notation for the nested type UsersV2 inside
                // ActiveDirectoryOperations, the type that also holds MoveUserInput.
                var operation = new AssemblyMethodMetadata {
                    Name = "MoveUser",
                    Identifier = "8DAA67B9-C8C2-4311-88A5-1F871DDFB9FB",
                    DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UsersV2"
                };

                var operationConfiguration = new OperationRuntimeConfiguration();
                operationConfiguration.Operation = operation;
                // The "input" mapping is always present and uses the parameter's own name from the
                // serialized Parameters.
                operationConfiguration.InputRuntimeValues = new List<InputParameterRuntimeValue> {
                    new InputParameterRuntimeValue() {
                        Name = "input",
                        Mode = RuntimeMode.VariableMapping,
                        MappingExpression = "input"
                    }
                };

                // Since breakOnError is declared Optional, it is mapped only when the client sent
                // it.
                if (actionParameters.ContainsKey("breakOnError")) {
                    operationConfiguration.InputRuntimeValues.Add(new InputParameterRuntimeValue() {
                        Name = "breakOnError",
                        Mode = RuntimeMode.VariableMapping,
                        MappingExpression = "breakOnError"
                    });
                }

                // Awaits the reply of the queued execution. The whole actionParameters dictionary
                // is serialized into Parameters, and TargetName "Message" pairs with the "Message"
                // property read from the Response.
                var executionResult = await _executionQueueService.AddSynchronousRequestAndWaitForResponse(new ExecutionRequestMessage() {
                    OperationInformation = OperationRuntimeConfigurationUtils.ToBase64(operationConfiguration, _knownTypeRepository.KnownTypes),
                    Parameters = System.Text.Json.JsonSerializer.Serialize(actionParameters),
                    CorrelationId = context.CorrelationId,
                    ConnectorId = config.Id,
                    FlowUser = "OData API",
                    TargetName = "Message",
                    CreationTime = DateTime.UtcNow
                },
                    context,
                    cancellationToken);

                // The request can fail at the execution level or inside the operation's own
                // OperationResult; both cases produce 400.
                if (executionResult.HasFailed) {
                    return BadRequest(new ODataError() { Message = executionResult.ErrorMessage, ErrorCode = "CS-Generic" });
                } else {
                    // If Response is not valid JSON, Parse throws and the catch turns it into a
                    // 400.
                    var jsonResult = JsonNode.Parse(executionResult.Response)["Message"];

                    var operationResult = System.Text.Json.JsonSerializer.Deserialize<OperationResult>(jsonResult);
                    if (operationResult.HasFailed) {
                        // ErrorCode receives the operation's code converted with ToString.
                        return BadRequest(new ODataError() { ErrorCode = operationResult.ErrorCode.ToString(), Message = operationResult.ErrorMessage });
                    }

                    // The OperationResult is returned with 200, the type declared by Returns in
                    // AddToModelBuilder.
                    return Ok(operationResult);
                }
            } catch (Exception e) {
                return BadRequest(new ODataError() { Message = e.Message, ErrorCode = "CS-Generic" });
            }
        }

        /// <summary>
        /// Adds the unbound MoveUser action to the shared model; the parameter names here are the
        /// keys Action reads, so they change together.
        /// </summary>
        internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder) {
            var moveUserMethod = odataBuilder.Action("MoveUser");            
            moveUserMethod.Parameter<Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations.UsersV2.MoveUserInput>("input");
            // Being optional is what makes the ContainsKey check in Action necessary.
            moveUserMethod.Parameter<bool>("breakOnError").Optional();
            moveUserMethod.Parameter<string>("connectorConfiguration");
            moveUserMethod.Returns<Elberix.Connector.Service.Core.Areas.Execution.Model.OperationResult>();
        }
    }
}
