/*
 * Exposes an OData POST action that runs the RemoveUser operation of the Active Directory
 * connector and waits for its result. Each request is validated, turned away with 503 while the
 * execution queue refuses messages, and tied to the partner named in the caller's claims. The
 * connector configuration is looked up by GUID or by name, and the operation is checked for
 * availability on it. An operation runtime description is then queued with the serialized action
 * parameters. The reply's "Message" node is deserialized into the shared OperationResult type and
 * returned, and errors map to 400 or 403 responses.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.OData;
using Microsoft.OData.ModelBuilder;
using Elberix.Connector.AD.Areas.Configuration.Model;
using static Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations.UsersV2;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.ApiConnector.Shared.Extensions;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Execution;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods;

// ODATA API controller for method RemoveUser on
// Connector: ActiveDirectory
// Assembly: ActiveDirectoryOperations
[Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
public class RemoveUser(
	IExecutionQueueService executionQueueService,
	Service.Core.Areas.Partner.Services.IPartnerManagementQueueService partnerManagementQueueService, 
	IKnownTypeRepository knownTypeRepository,
	IRequestContextFactory requestContextFactory,
	IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService,
	IConfigurationRepository<ADConnectorConfiguration> configurationRepository) : ODataController
{
	/// <summary>
	/// Dependencies arrive through the primary constructor and are only read afterwards.
	/// </summary>
	private readonly IExecutionQueueService _executionQueueService = executionQueueService;
	private readonly Service.Core.Areas.Partner.Services.IPartnerManagementQueueService _partnerManagementQueueService = partnerManagementQueueService;
	private readonly IKnownTypeRepository _knownTypeRepository = knownTypeRepository;
	private readonly IRequestContextFactory _requestContextFactory = requestContextFactory;
	private readonly IMetadataAvailabilityService<ADConnectorConfiguration> _metadataAvailabilityService = metadataAvailabilityService;
	private readonly IConfigurationRepository<ADConnectorConfiguration> _configurationRepository = configurationRepository;

	[HttpPost]
	[Route("api/UserMethods.svc/RemoveUser")]
	public async Task<IActionResult> Action(
		[FromBody] ODataActionParameters actionParameters,
		CancellationToken cancellationToken)
	{
		try
		{
			// Check if the the delivered model is valid in regards to the constraints set
			if (!ModelState.IsValid)
			{
				// One detail is produced per binding error, preferring the exception text over the
				// error message; detail codes stay empty.
				var errors = new List < ODataErrorDetail >();
				foreach (var (key, value) in ModelState)
				{
					errors.AddRange(value.Errors.Select(er => new ODataErrorDetail { ErrorCode = "", Message = er.Exception?.Message ?? er.ErrorMessage}));
				}

				return BadRequest(new ODataError { Message = "Invalid input", ErrorCode = "CS-InvalidInput", Details = errors });
			}

			// Checking the queue first avoids partner and configuration lookups when no work can
			// be accepted.
			var queueStatus = _executionQueueService.GetQueueStatus();
			if (!queueStatus.AcceptsMessages)
			{
				// The Retry-After header tells clients to try again after 5 seconds.
				Response.Headers.RetryAfter = new("5");
				return StatusCode(503, (new ODataError { ErrorCode = "CS-Busy", Message = queueStatus.StatusMessage }));
			}

			// Throws when the key is absent or the value is not a string; the catch maps that to a
			// 400 CS-Generic.
			var connectorConfiguration = (string)actionParameters["connectorConfiguration"];

			// A missing "Partner" claim makes First throw, and a malformed value makes Guid.Parse
			// throw; both are caught below.
			var partnerId = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);

			var partner = await _partnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);

			var requestContext = _requestContextFactory
				.CreateContext(
					correlationId: Guid.NewGuid(),
					partner: partner,
					cancellationToken: cancellationToken);

			ADConnectorConfiguration? config = null;

			// A GUID is taken as an id. Otherwise the value must equal a configuration name
			// exactly, case included, and the first such configuration is fetched again by id with
			// the request context.
			if (Guid.TryParse(connectorConfiguration, out var connectorConfigurationId))
			{
				config = await _configurationRepository.GetConfigurationByIdAsync(connectorConfigurationId, requestContext, cancellationToken);
			}
			else
			{
				var configs = await _configurationRepository.GetAllConfigurationsAsync(cancellationToken);

				var namedConfig = configs.FirstOrDefault(c => c.Name == connectorConfiguration);

				if (namedConfig != null)
				{
					config = await _configurationRepository.GetConfigurationByIdAsync(namedConfig.Id, requestContext, cancellationToken);
				}
			}

			// Covers both an id with no configuration and a name with no match.
			if (config == null)
			{
				throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");
			}

			// The same identifier is set on the method metadata below; the two must agree so that
			// availability is checked for the operation that actually runs.
			if (!_metadataAvailabilityService.IsAvailable("A36FFED5-AF06-4877-8398-BC9A7A31E8CF", config))
			{
				return StatusCode(403, (new ODataError { ErrorCode = "CS-Operation-Not-Available", Message = $"Operation 'RemoveUser' is not available on configuration '{config.Name}'" }));
			}

			// The '+' in DeclaringType is the .NET reflection separator for a nested type.
			var method = new AssemblyMethodMetadata
			{
				Name = "RemoveUser",
				Identifier = "A36FFED5-AF06-4877-8398-BC9A7A31E8CF",
				DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UsersV2"
			};

			var operationInformation = new OperationRuntimeConfiguration
			{
				Operation = method,
				InputRuntimeValues = new List<InputParameterRuntimeValue>
				{
					new()
					{
						// Binds the operation's input parameter to the action parameter named
						// input.
						Name = "input",
						Mode = RuntimeMode.VariableMapping,
						MappingExpression = "input"
					},
				}
			};

			// breakOnError is optional in the OData model, so the mapping is added only when the
			// caller supplied it.
			if (actionParameters.ContainsKey("breakOnError"))
			{
				operationInformation.InputRuntimeValues.Add(
					new InputParameterRuntimeValue
					{
						Name = "breakOnError",
						Mode = RuntimeMode.VariableMapping,
						MappingExpression = "breakOnError"
					});
			}

			// The serialized dictionary includes connectorConfiguration along with the operation
			// parameters; the await returns once the queued request has been answered.
			var response = await _executionQueueService.AddSynchronousRequestAndWaitForResponse(new ExecutionRequestMessage
			{
				OperationInformation = OperationRuntimeConfigurationUtils.ToBase64(operationInformation, _knownTypeRepository.KnownTypes),
				Parameters = JsonSerializer.Serialize(actionParameters),
				CorrelationId = requestContext.CorrelationId,
				ConnectorId = config.Id,
				FlowUser = "OData API",
				TargetName = "Message",
				CreationTime = DateTime.UtcNow
			},
			requestContext,
			cancellationToken);

			if (response.HasFailed)
			{
				return BadRequest (new ODataError { Message = response.ErrorMessage, ErrorCode = "CS-Generic"});
			}

			// The operation result sits under "Message", the name given as TargetName when
			// queueing.
			var node = JsonNode.Parse(response.Response)["Message"];		
			var output = System.Text.Json.JsonSerializer.Deserialize<OperationResult>(node);

			// Failures reported by the operation itself keep their own error code in the 400
			// response.
			if (output.HasFailed)
			{
				return BadRequest(new ODataError { ErrorCode = output.ErrorCode.ToString(), Message = output.ErrorMessage });
			}
			
			return Ok(output);
		}
		catch (Exception e)
		{
			// Any exception, cancellation included, becomes a 400 CS-Generic with the exception
			// message.
			return BadRequest(new ODataError { Message = e.Message, ErrorCode = "CS-Generic" });
		}
	}

	/// <summary>
	/// Registers the action in the OData model. The declared names must match the keys Action
	/// reads, and breakOnError is the only optional parameter.
	/// </summary>
	internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
	{
		var operation = odataBuilder.Action("RemoveUser");

		operation.Parameter<RemoveUserInput>("input");
		operation.Parameter<bool>("breakOnError").Optional();
		operation.Parameter<string>("connectorConfiguration");

		// The declared return type is the same OperationResult type that Action deserializes and
		// returns.
		operation.Returns<OperationResult>();
	}
}
