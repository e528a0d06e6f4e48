/*
 * Exposes the Active Directory operation that reads a property for the users of a group as an
 * OData action reached by HTTP POST. A request goes through model validation, a queue capacity
 * check, a partner lookup from the caller's claims, a connector configuration lookup by id or
 * name, and an availability check. It is then packaged as an execution request and awaited on the
 * execution queue. The Message node of the JSON reply is deserialized into the private output
 * class and either returned or turned into an ODataError. AddToModelBuilder declares the action's
 * name and parameters in the OData model that the request body binds against.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.OData.ModelBuilder;
using Microsoft.OData.UriParser;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Operations.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Shared.Execution;
using System.Text.Json.Nodes;
using System.Text.Json;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.OData;
using System.Security.Claims;
using Elberix.Connector.AD.Areas.Operations;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using System.ComponentModel.DataAnnotations;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods
{
    /// <summary>
    /// Authentication runs through these two named handlers. The action later needs a claim of type
    /// Partner holding a GUID, so a principal without one ends in the generic 400 from the catch
    /// block.
    /// </summary>
    [Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
    [Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
    public class GetPropertyForUsersInGroup : ODataController
    {
        /// <summary>
        /// GUID string naming the operation. The same value is passed to the availability check and
        /// set as the Identifier of the runtime metadata, so both refer to one operation.
        /// </summary>
        private const string OperationIdentifier = "BBF18D23-A63A-418A-8783-CA5F1B95BA7C";

        /// <summary>
        /// Used twice: to read queue capacity before any work starts, and to submit the request and
        /// await its reply.
        /// </summary>
        private readonly IExecutionQueueService executionQueueService;
        private readonly IPartnerManagementQueueService partnerManagementQueueService;
        private readonly IKnownTypeRepository knownTypeRepository;
        private readonly IRequestContextFactory requestContextFactory;
        /// <summary>
        /// Decides for each configuration whether this operation may run there; a refusal becomes a
        /// 403.
        /// </summary>
        private readonly IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService;
        /// <summary>
        /// Resolves the target configuration either directly by id or by scanning all
        /// configurations for a matching name.
        /// </summary>
        private readonly IConfigurationRepository<ADConnectorConfiguration> configurationRepository;

        public GetPropertyForUsersInGroup(IExecutionQueueService executionQueueService, IPartnerManagementQueueService partnerManagementQueueService, IKnownTypeRepository knownTypeRepository, IRequestContextFactory requestContextFactory, IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService, IConfigurationRepository<ADConnectorConfiguration> configurationRepository)
        {
            this.executionQueueService = executionQueueService;
            this.partnerManagementQueueService = partnerManagementQueueService;            
            this.knownTypeRepository = knownTypeRepository;
            this.requestContextFactory = requestContextFactory;
            this.metadataAvailabilityService = metadataAvailabilityService;
            this.configurationRepository = configurationRepository;
        }

        /// <summary>
        /// Every outcome except success is an ODataError. Invalid input, a failed execution, a
        /// failed operation and any exception give 400, a busy queue gives 503, and an unavailable
        /// operation gives 403.
        /// </summary>
        [HttpPost("api/UserMethods.svc/GetPropertyForUsersInGroup")]
        public async Task<IActionResult> Action([FromBody]ODataActionParameters actionParameters, CancellationToken cancellationToken)
        {
            // The catch turns any exception in the steps below into a 400 with code CS-Generic and
            // the exception's message. Examples are a missing connectorConfiguration key, a
            // missing or malformed Partner claim, and an unknown configuration.
            try
            {
                if (!ModelState.IsValid)
                {
                    // Flattens every model-state error into one detail list. The key is unused,
                    // each detail gets an empty ErrorCode, and an exception message is preferred
                    // over the plain error message.
                    var odeList = new List<ODataErrorDetail>();
                    foreach (var (key, value) in ModelState)
                    {
                        odeList.AddRange(value.Errors.Select(er => new ODataErrorDetail()
                        {
                            ErrorCode = "",
                            Message = er.Exception?.Message ?? er.ErrorMessage
                        }));
                    }
                    return BadRequest(new ODataError()
                    {
                        Message = "Invalid input",
                        ErrorCode = "CS-InvalidInput",
                        Details = odeList
                    });
                }
                
                
                // Handle queue worker
                var queueStatus = executionQueueService.GetQueueStatus();
                if (!queueStatus.AcceptsMessages)
                {
                    // Retry-After asks the client to wait five seconds before sending again.
                    Response.Headers.RetryAfter = "5";
                    return StatusCode(503, new ODataError()
                    {
                        ErrorCode = "CS-Busy",
                        Message = queueStatus.StatusMessage
                    });
                }
            
                
                // Deserialize OData parameters
                var connectorConfiguration = (string) actionParameters["connectorConfiguration"];
            
                
                // Create request context
                var partnerId = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);
                // The partner record is fetched and bound, with a fresh GUID, into the request
                // context. The configuration lookups and the execution call receive that context,
                // and the message's CorrelationId is read back from it.
                var partner = await partnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);
                var context = requestContextFactory.CreateContext(Guid.NewGuid(), partner, cancellationToken);
            
                
                // Get connector configuration by id or name
                ADConnectorConfiguration? configuration = null;
                // Text that parses as a GUID is always treated as an id, even if some
                // configuration uses that text as its name. A null value fails the parse and takes
                // the name path.
                if (Guid.TryParse(connectorConfiguration, out var configurationId))
                {
                    // Lookup id
                    configuration = await configurationRepository.GetConfigurationByIdAsync(configurationId, context, cancellationToken);
                }
                else
                {
                    // Lookup name
                    var configs = await configurationRepository.GetAllConfigurationsAsync(cancellationToken);
                    // Name matching uses string equality, which is case-sensitive; with duplicate
                    // names, the first in the returned order wins.
                    configuration = configs.FirstOrDefault(c => c.Name == connectorConfiguration);                
                    if (configuration != null)
                    {
                        // The name match is fetched again by id so that it comes from the same
                        // context-taking lookup as the id path.
                        configuration = await configurationRepository.GetConfigurationByIdAsync(configuration.Id, context, cancellationToken);
                    }
                }
                if (configuration == null)
                {
                    // Both lookup paths end here when nothing was found, and the catch block turns
                    // this message into a 400.
                    throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");
                }
                
                
                // Is the operation available?
                if (!metadataAvailabilityService.IsAvailable(OperationIdentifier, configuration))
                {
                    return StatusCode(403, new ODataError()
                    {
                        ErrorCode = "CS-Operation-Not-Available",
                        Message = $"Operation 'GetPropertyForUsersInGroup' is not available on configuration '{configuration.Name}'"
                    });
                }
                
                
                // Call operation and wait for response
                var operationConfiguration = new OperationRuntimeConfiguration()
                {
                    Operation = new AssemblyMethodMetadata()
                    {
                        Name = "GetPropertyForUsersInGroup",
                        Identifier = OperationIdentifier,
                        DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UsersV2"
                    },
                    
                    InputRuntimeValues = new List<InputParameterRuntimeValue>()
                    {
                        new()
                        {
                            // The mapping expression matches the key input in the parameter
                            // dictionary that is serialized into the request below.
                            Name = "input",
                            Mode = RuntimeMode.VariableMapping,
                            MappingExpression = "input"
                        },
                    }
                };
                // breakOnError is optional in the model, so its mapping is added only when the
                // caller sent it. A body without it produces a single input mapping.
                if (actionParameters.ContainsKey("breakOnError"))
                {
                    operationConfiguration.InputRuntimeValues.Add(new()
                    {
                        Name = "breakOnError",
                        Mode = RuntimeMode.VariableMapping,
                        MappingExpression = "breakOnError"
                    });
                }
                // The operation configuration is sent base64-encoded, next to the whole parameter
                // dictionary as JSON, connectorConfiguration included. TargetName Message names
                // the property read back from the reply below.
                var response = await executionQueueService.
                    AddSynchronousRequestAndWaitForResponse(new ExecutionRequestMessage()
                    {
                        OperationInformation = OperationRuntimeConfigurationUtils.ToBase64(operationConfiguration, knownTypeRepository.KnownTypes),
                        Parameters = JsonSerializer.Serialize(actionParameters),
                        
                        CorrelationId = context.CorrelationId,
                        ConnectorId = configuration.Id,
                        FlowUser = "OData API",
                        TargetName = "Message",
                        CreationTime = DateTime.UtcNow
                    }, context, cancellationToken);
                // A failure reported by the queue is handled apart from a failure reported inside
                // the operation's result, though both give a 400.
                if (response.HasFailed)
                {
                    return BadRequest(new ODataError()
                    {
                        Message = response.ErrorMessage,
                        ErrorCode = "CS-Generic"
                    });
                }
                
                
                // Execution ok, deserialize response
                var responseObject = JsonNode.Parse(response.Response)!["Message"]!;
                // Default serializer options are used, so property names in the Message JSON must
                // match the output class names, including case.
                var result = JsonSerializer.Deserialize<GetPropertyForUsersInGroupOutput>(responseObject);
                if (result!.HasFailed)
                {
                    var error = new ODataError()
                    {
                        ErrorCode = result.ErrorCode.ToString(),
                        Message = result.ErrorMessage,
                    };
                    
                    // The operation's own error code and message replace the generic code here, so
                    // clients can tell operation failures apart from queue failures.
                    return BadRequest(error);
                }


                // On success the whole output object is returned, including HasFailed set to false
                // and the Results list.
                return Ok(result);
            }
            catch (Exception e)
            {
                return BadRequest(new ODataError()
                {
                    Message = e.Message,
                    ErrorCode = "CS-Generic",
                });
            }
        }
        

        /// <summary>
        /// Declares the unbound action with the same name as the route. The parameter names here
        /// are the keys that Action reads from ODataActionParameters and serializes for the queue.
        /// </summary>
        internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
        {
            var action = odataBuilder.Action("GetPropertyForUsersInGroup");

            action.Parameter<Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations.UsersV2.GetPropertyForUsersInGroupInput>("input");
            // Optional lets a body omit breakOnError without failing validation; the ContainsKey
            // check in Action handles that case.
            action.Parameter<bool>("breakOnError").Optional();
            action.Parameter<string>("connectorConfiguration");
            action.Returns<GetPropertyForUsersInGroupOutput>();
        }
        
        /// <summary>
        /// Local shape of the operation's reply. ErrorMessage defaults to empty, and Results stays
        /// null when the reply omits it.
        /// </summary>
        private class GetPropertyForUsersInGroupOutput
        {
            public bool HasFailed { get; set; }
            public string? ErrorCode { get; set; }
            public string ErrorMessage { get; set; } = string.Empty;
            public List<ADUserWithProperty>? Results { get; set; }
        }
    }
}
