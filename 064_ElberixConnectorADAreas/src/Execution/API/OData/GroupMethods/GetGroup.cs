/*
 * Exposes the GetGroup operation as an OData POST action that runs it through the execution queue
 * and waits for the answer. Action validates the bound parameters and refuses work while the queue
 * is not accepting messages. It then resolves the caller's partner and the target connector
 * configuration, and checks that the operation is available on that configuration. Next it packs
 * an operation descriptor and the raw parameters into one synchronous request, and unwraps the
 * reply's "Message" property into a private output type. AddToModelBuilder declares the parameter
 * names that Action later reads, so the two must stay in step.
 */
using Microsoft.AspNetCore.Mvc;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using System.DirectoryServices.AccountManagement;
using System.Text.Json;
using System.Text.Json.Nodes;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using static Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations.GroupsV2;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.OData;
using Microsoft.AspNetCore.OData.Formatter;
using System.Security.Claims;
using Microsoft.OData.ModelBuilder;
using Elberix.Connector.Shared.Execution;
using Microsoft.AspNetCore.Authorization;


namespace Elberix.Connector.AD.Areas.Execution.API.OData.GroupMethods
{
    /// <summary>
    /// Controller with a single action; whichever scheme authenticates the caller, the action needs
    /// a "Partner" claim on the resulting user.
    /// </summary>
    [Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
    [Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
    public class GetGroup : ODataController
    {
        private readonly IExecutionQueueService _executionQueueService;
        private readonly IPartnerManagementQueueService _partnerManagementQueueService;
        private readonly IKnownTypeRepository _knownTypeRepository;
        private readonly IRequestContextFactory _requestContextFactory;
        private readonly IMetadataAvailabilityService<ADConnectorConfiguration> _metadataAvailabilityService;
        private readonly IConfigurationRepository<ADConnectorConfiguration> _configurationRepository;

        public GetGroup(
            IExecutionQueueService executionQueueService,
            IPartnerManagementQueueService partnerManagementQueueService,
            IKnownTypeRepository knownTypeRepository,
            IRequestContextFactory requestContextFactory,
            IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService,
            IConfigurationRepository<ADConnectorConfiguration> configurationRepository
        )
        {
            _executionQueueService = executionQueueService;
            _partnerManagementQueueService = partnerManagementQueueService;
            _knownTypeRepository = knownTypeRepository;
            _requestContextFactory = requestContextFactory;
            _metadataAvailabilityService = metadataAvailabilityService;
            _configurationRepository = configurationRepository;
        }

        /// <summary>
        /// Every outcome other than Ok is an ODataError: 400 for invalid input, queue failure,
        /// operation failure or any thrown exception, 403 when the operation is unavailable, and
        /// 503 while the queue is busy.
        /// </summary>
        [HttpPost("api/GroupMethods.svc/GetGroup")]
        public async Task<IActionResult> Action(ODataActionParameters actionParameters, CancellationToken cancellationToken)
        {
            try
            {
                // Binding errors from the OData parameter reader land in ModelState; each becomes
                // one detail entry, preferring the exception message over the plain error text,
                // and nothing is queued or looked up.
                if (!ModelState.IsValid)
                {
                    List<ODataErrorDetail> errors = new();
                    foreach (var (_, modelStateEntry) in ModelState)
                    {
                        errors.AddRange(modelStateEntry.Errors.Select(er => new ODataErrorDetail()
                        {
                            ErrorCode = "",
                            Message = er.Exception?.Message ?? er.ErrorMessage
                        }));
                    }

                    return BadRequest(new ODataError()
                    {
                        Message = "Invalid input",
                        ErrorCode = "CS-InvalidInput",
                        Details = errors
                    });
                }

                var status = _executionQueueService.GetQueueStatus();
                if (!status.AcceptsMessages)
                {
                    Response.Headers.RetryAfter = new("5");
                    return StatusCode(503,
                        new ODataError()
                        {
                            ErrorCode = "CS-Busy",
                            Message = status.StatusMessage
                        });
                }

                string connectorConfiguration = (actionParameters["connectorConfiguration"] as string)!;
                // A missing "Partner" claim makes First throw, and a value that is not a GUID
                // makes Guid.Parse throw; both reach the catch and become a 400 with CS-Generic.
                var partnerId = Guid.Parse(User.Claims.First(c => c.Type.Equals("Partner")).Value);
                var partner = await _partnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);
                var context = _requestContextFactory.CreateContext(Guid.NewGuid(), partner, cancellationToken);

                ADConnectorConfiguration? adconfig = null;
                // Text that parses as a GUID is looked up only by id and never compared to names.
                // Text such as "Sales" loads all configurations and tries each one whose Name
                // equals it exactly (case-sensitive). The first match that the by-id lookup
                // returns as non-null is kept.
                if (Guid.TryParse(connectorConfiguration, out Guid configurationAsGuid))
                {
                    adconfig = await _configurationRepository.GetConfigurationByIdAsync(configurationAsGuid, context, cancellationToken);
                }
                else
                {
                    var configurations = await _configurationRepository.GetAllConfigurationsAsync(cancellationToken);
                    foreach (var candidate in configurations.Where(c => c.Name == connectorConfiguration))
                    {
                        adconfig = await _configurationRepository.GetConfigurationByIdAsync(candidate.Id, context, cancellationToken);
                        if (adconfig is not null)
                        {
                            break;
                        }
                    }
                }

                if (adconfig is null)
                {
                    throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");
                }

                // The same identifier string is set as the operation's Identifier below; an
                // unavailable operation yields 403 before anything is queued.
                if (!_metadataAvailabilityService.IsAvailable("7B54BA5C-970B-4341-8BFA-27B8443EA978", adconfig))
                {
                    return StatusCode(403, new ODataError()
                    {
                        ErrorCode = "CS-Operation-Not-Available",
                        Message = $"Operation 'GetGroup' is not available on configuration '{adconfig.Name}'"
                    });
                }

                var operation = new AssemblyMethodMetadata()
                {
                    Name = "GetGroup",
                    Identifier = "7B54BA5C-970B-4341-8BFA-27B8443EA978",
                    DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+GroupsV2"
                };
                var opConfiguration = new OperationRuntimeConfiguration();
                opConfiguration.Operation = operation;
                // "input" is always mapped to the parameter of the same name, while "breakOnError"
                // is mapped only when the caller sent it, because the model builder marks it
                // optional.
                opConfiguration.InputRuntimeValues = new List<InputParameterRuntimeValue>() {new InputParameterRuntimeValue() { Name = "input", Mode = RuntimeMode.VariableMapping, MappingExpression = "input" } };
                if (actionParameters.ContainsKey("breakOnError"))
                {
                    opConfiguration.InputRuntimeValues.Add(new InputParameterRuntimeValue() { Name = "breakOnError", Mode = RuntimeMode.VariableMapping, MappingExpression = "breakOnError" });
                }
               

                // The descriptor travels base64-encoded with the known types, and the whole
                // parameter dictionary, connectorConfiguration included, is sent as JSON for the
                // mapping expressions to read "input" and "breakOnError" from. The call waits for
                // the queue's response.
                var response = await _executionQueueService.AddSynchronousRequestAndWaitForResponse(new ExecutionRequestMessage()
                {
                    OperationInformation = OperationRuntimeConfigurationUtils.ToBase64(opConfiguration, _knownTypeRepository.KnownTypes),
                    Parameters = JsonSerializer.Serialize(actionParameters),
                    CorrelationId = context.CorrelationId,
                    ConnectorId = adconfig.Id,
                    FlowUser = "OData API",
                    TargetName = "Message",
                    CreationTime = DateTime.UtcNow
                }, context, cancellationToken);

                if (response.HasFailed)
                {
                    return BadRequest(new ODataError()
                    {
                        Message = response.ErrorMessage,
                        ErrorCode = "CS-Generic"
                    });
                }

                // The reply is a JSON object whose "Message" property, the name also sent as
                // TargetName, holds the operation output; malformed JSON or a missing property
                // ends in an exception caught below as a 400.
                var containerNode = JsonNode.Parse(response.Response)!;
                var innerStringNode = containerNode["Message"]!;
                var output = JsonSerializer.Deserialize<GetGroupOutput>(innerStringNode)!;

                if (output.HasFailed)
                {
                    return BadRequest(new ODataError()
                    {
                        ErrorCode = output.ErrorCode.ToString(),
                        Message = output.ErrorMessage
                    });
                }

                return Ok(output);
            }
            catch (Exception ex)
            {
                return BadRequest(new ODataError()
                {
                    Message = ex.Message,
                    ErrorCode = "CS-Generic"
                });
            }
        }

        /// <summary>
        /// Registers the action in the OData model; these parameter names are the keys Action reads
        /// from actionParameters, and the return type matches what Action passes to Ok.
        /// </summary>
        internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
        {
            var action = odataBuilder.Action("GetGroup");
            action.Parameter<GetGroupInput>("input");
            action.Parameter<bool>("breakOnError").Optional();
            action.Parameter<string>("connectorConfiguration");
            action.Returns<GetGroupOutput>();
        }

        /// <summary>
        /// Shape of the operation result read from "Message"; ErrorMessage defaults to empty, so it
        /// is not null when the value is absent.
        /// </summary>
        private class GetGroupOutput
        {
            public bool HasFailed { get; set; }
            public string ErrorMessage { get; set; } = string.Empty;
            public string? ErrorCode { get; set; }
            public GroupPrincipalOutput? Results { get; set; }
        }

        /// <summary>
        /// The group's own fields as the operation result carries them: GroupPrincipal itself has
        /// no constructor the deserializer can call.
        /// </summary>
        private class GroupPrincipalOutput
        {
            /// <summary>
            /// Every field is nullable, so members missing from the result stay null.
            /// </summary>
            public string? SamAccountName { get; set; }
            public string? Name { get; set; }
            public string? DisplayName { get; set; }
            public string? Description { get; set; }
            public string? DistinguishedName { get; set; }
            public string? UserPrincipalName { get; set; }
            public bool? IsSecurityGroup { get; set; }
        }
    }
}
