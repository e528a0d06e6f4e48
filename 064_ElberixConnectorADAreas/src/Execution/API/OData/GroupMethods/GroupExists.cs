/*
 * Runs the GroupExists operation through an OData POST action and returns its result. The request
 * is validated first, then the execution queue is checked for capacity. Next the caller's partner
 * is resolved from the "Partner" claim, and the connector configuration is found by id or by name.
 * A synchronous execution request is then queued, and the reply is unwrapped from its "Message"
 * property. AddToModelBuilder declares the action's parameters and return type, and those
 * parameter names must match the keys Action reads and maps. Any exception thrown inside Action
 * becomes a 400 response with code "CS-Generic".
 */
using System.Security.Claims;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.Extensions.Primitives;
using Microsoft.OData;
using Microsoft.OData.ModelBuilder;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.AD.Areas.Configuration.Model;
using static Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations.GroupsV2;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Execution;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.GroupMethods;

/// <summary>
/// The principal these schemes produce must carry a "Partner" claim holding a GUID; if the claim is
/// missing or malformed, Action throws inside its try block and answers 400.
/// </summary>
[Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
public class GroupExists : ODataController
{
	/// <summary>
	/// The queue service does two jobs: it gates the request through its status and it executes the
	/// operation. The other services resolve the partner, the context, the configuration and the
	/// serializer's known types.
	/// </summary>
	private readonly IExecutionQueueService _executionQueueService;
	private readonly IPartnerManagementQueueService _partnerManagementQueueService;
	private readonly IKnownTypeRepository _knownTypeRepository;
	private readonly IRequestContextFactory _requestContextFactory;
	private readonly IMetadataAvailabilityService<ADConnectorConfiguration> _availabilityService;
	private readonly IConfigurationRepository<ADConnectorConfiguration> _configurationRepository;


	public GroupExists(IExecutionQueueService executionQueueService, IPartnerManagementQueueService partnerManagementQueueService, IKnownTypeRepository knownTypeRepository, IRequestContextFactory requestContextFactory, IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService, IConfigurationRepository<ADConnectorConfiguration> configurationRepository)
	{
		_executionQueueService = executionQueueService;
		_partnerManagementQueueService = partnerManagementQueueService;
		_knownTypeRepository = knownTypeRepository;
		_requestContextFactory = requestContextFactory;
		_availabilityService = metadataAvailabilityService;
		_configurationRepository = configurationRepository;
	}

	// POST /api/GroupMethods.svc/GroupExists

	[HttpPost("api/GroupMethods.svc/GroupExists")]
	public async Task<IActionResult> Action(ODataActionParameters actionParameters, CancellationToken cancellationToken)
	{
		try
		{
			// Binding errors for ODataActionParameters are collected into details. Each detail
			// takes the exception message when there is one and falls back to the plain error
			// message otherwise.
			if (!ModelState.IsValid)
			{
				var errorDetails = new List<ODataErrorDetail>();

				foreach (var (_, value) in ModelState)
				{
					errorDetails.AddRange(value.Errors.Select(er => new ODataErrorDetail
					{
						ErrorCode = "",
						Message = er.Exception?.Message ?? er.ErrorMessage
					}));
				}

				return BadRequest(new ODataError
				{
					Message = "Invalid input",
					ErrorCode = "CS-InvalidInput",
					Details = errorDetails
				});
			}

			// This runs before any partner or configuration lookup, so a full queue answers 503
			// with a Retry-After of 5 seconds and no other work is done.
			QueueStatus queueStatus = _executionQueueService.GetQueueStatus();

			if (!queueStatus.AcceptsMessages)
			{
				Response.Headers.RetryAfter = new StringValues("5");
				return StatusCode(503, new ODataError { ErrorCode = "CS-Busy", Message = queueStatus.StatusMessage });
			}



			// Reads the ODatAactionParameters
			var connectorConfiguration = (string)actionParameters["connectorConfiguration"];

			// Find current User in claims from the Token
			var partnerId = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);
			var partner = await _partnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);
			// The fresh correlation id in this context is copied onto the queued message, and the
			// same context is passed to the configuration lookups.
			var context = _requestContextFactory.CreateContext(Guid.NewGuid(), partner, cancellationToken);



			ADConnectorConfiguration? connector = default;
			// A value that parses as a GUID is treated only as an id and is never compared with
			// configuration names.
			if (Guid.TryParse(connectorConfiguration, out var connectorConfigurationId))
			{
				connector = await _configurationRepository.GetConfigurationByIdAsync(connectorConfigurationId, context, cancellationToken);
			}
			else
			{
				var connectorConfigurations = await _configurationRepository.GetAllConfigurationsAsync(cancellationToken);
				connector = connectorConfigurations.FirstOrDefault(c => c.Name == connectorConfiguration);
				if (connector is not null)
				{
					// A match found by name is reloaded by id with the request context, so both
					// branches produce an object that came from GetConfigurationByIdAsync.
					connector = await _configurationRepository.GetConfigurationByIdAsync(connector.Id, context, cancellationToken);
				}
			}

			// The exception is caught by this method's own catch, so an unknown configuration
			// yields 400 "CS-Generic" rather than 404.
			if (connector is null)
				throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");

			// This identifier string must equal the Identifier set in the metadata below, because
			// the availability check and the executed operation are matched only through it.
			if (!_availabilityService.IsAvailable("84C8637F-96A3-42A0-80B5-4EAAF11C2BCD", connector))
				return StatusCode(403, new ODataError { ErrorCode = "CS-Operation-Not-Available", Message = $"Operation 'GroupExists' is not available on configuration '{connector.Name}'" });


			var assemblyMethodMetadata = new ApiConnector.Shared.Metadata.Model.AssemblyMethodMetadata
			{
				Name = "GroupExists",
				Identifier = "84C8637F-96A3-42A0-80B5-4EAAF11C2BCD",
				DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+GroupsV2"
			};

			var operationRuntimeConfiguration = new OperationRuntimeConfiguration();
			operationRuntimeConfiguration.Operation = assemblyMethodMetadata;
			// VariableMapping binds each operation input to the action parameter with the same
			// key. breakOnError is added only when the client sent it, since the model declares it
			// optional.
			operationRuntimeConfiguration.InputRuntimeValues = new List<InputParameterRuntimeValue>
{
new InputParameterRuntimeValue
	{
		Name = "input",
		Mode = Shared.DesignTime.Model.RuntimeMode.VariableMapping,
		MappingExpression = "input"
	}
};
			if (actionParameters.ContainsKey("breakOnError"))
				operationRuntimeConfiguration.InputRuntimeValues.Add(new InputParameterRuntimeValue
				{
					Name = "breakOnError",
					Mode = Shared.DesignTime.Model.RuntimeMode.VariableMapping,
					MappingExpression = "breakOnError"
				});


			// The whole parameter dictionary is serialized, connectorConfiguration included, and
			// the mapping expressions pick keys out of it. TargetName "Message" is the property
			// read back from Response after the awaited reply arrives.
			var executionResponseMessage = await _executionQueueService.AddSynchronousRequestAndWaitForResponse(new ExecutionRequestMessage
			{
				OperationInformation = OperationRuntimeConfigurationUtils.ToBase64(operationRuntimeConfiguration, _knownTypeRepository.KnownTypes),
				Parameters = JsonSerializer.Serialize(actionParameters),
				CorrelationId = context.CorrelationId,
				ConnectorId = connector.Id,
				FlowUser = "OData API",
				TargetName = "Message",
				CreationTime = DateTime.UtcNow
			}, context, cancellationToken);

			// This catches a failure of the execution itself. A failure reported by the operation
			// shows up later, in result.HasFailed.
			if (executionResponseMessage.HasFailed)
			{
				return BadRequest(new ODataError { Message = executionResponseMessage.ErrorMessage, ErrorCode = "CS-Generic" });
			}

			var jsonNode = JsonNode.Parse(executionResponseMessage.Response)!["Message"]!;

			// Default System.Text.Json matching is case-sensitive, so the worker's JSON property
			// names must match GroupExistsOutput exactly.
			var result = JsonSerializer.Deserialize<GroupExistsOutput>(jsonNode);

			if (result.HasFailed)
			{
				return BadRequest(new ODataError()
				{
					ErrorCode = result.ErrorCode.ToString(),
					Message = result.ErrorMessage
				});
			}

			return Ok(result);
		}
		catch (Exception ex)
		{
			return BadRequest(new ODataError { Message = ex.Message, ErrorCode = "CS-Generic" });
		}
	}

	internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
	{
		// The names "input", "breakOnError" and "connectorConfiguration" are the keys Action reads
		// from actionParameters and uses in its mapping expressions.
		var action = odataBuilder.Action("GroupExists");
		action.Parameter<GroupExistsInput>("input");
action.Parameter<bool>("breakOnError").Optional();
		action.Parameter<string>("connectorConfiguration");
		action.Returns<GroupExistsOutput>();
	}

	/// <summary>
	/// Results holds the boolean answer; on success the whole object, error fields included, is
	/// returned by Ok.
	/// </summary>
	private class GroupExistsOutput
	{
        /// <summary>
        /// Indicates if the action failed or not.
        /// </summary>
        public bool HasFailed { get; set; }

        /// <summary>
        /// The error code, if the action failed.
        /// </summary>
        public String? ErrorCode { get; set; }

        /// <summary>
        /// A message telling why the action failed, if this is the case.
        /// </summary>
        public String ErrorMessage { get; set; } = String.Empty;

		// Declare return value members

		public Boolean Results { get; set; }
	}
}
