/*
 * Exposes an OData POST action that runs the ObjectExists operation of the Active Directory
 * connector synchronously through the execution queue. The handler first rejects invalid bodies
 * and refuses work with 503 while the queue is not accepting messages. It then resolves the
 * caller's partner and the requested connector configuration, given either as a GUID or as a name.
 * If the operation is available on that configuration, an operation description and the raw action
 * parameters are queued, and the handler waits for the reply. The "Message" part of the reply is
 * returned as ObjectExistsOutput, and every failure path ends in a 400 response.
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
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Execution;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserMethods;

// ODATA API controller for method ObjectExists on
// Connector: ActiveDirectory
// Assembly: ActiveDirectoryOperations
[Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
public class ObjectExists(
	IExecutionQueueService executionQueueService,
	Service.Core.Areas.Partner.Services.IPartnerManagementQueueService partnerManagementQueueService, 
	IKnownTypeRepository knownTypeRepository,
	IRequestContextFactory requestContextFactory,
	IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService,
	IConfigurationRepository<ADConnectorConfiguration> configurationRepository) : ODataController
{
	/// <summary>
	/// Dependencies come from the primary constructor and are only read, so no request state is
	/// kept in fields.
	/// </summary>
	private readonly IExecutionQueueService _executionQueueService = executionQueueService;
	private readonly Service.Core.Areas.Partner.Services.IPartnerManagementQueueService _partnerManagementQueueService = partnerManagementQueueService;
	private readonly IKnownTypeRepository _knownTypeRepository = knownTypeRepository;
	private readonly IRequestContextFactory _requestContextFactory = requestContextFactory;
	private readonly IMetadataAvailabilityService<ADConnectorConfiguration> _metadataAvailabilityService = metadataAvailabilityService;
	private readonly IConfigurationRepository<ADConnectorConfiguration> _configurationRepository = configurationRepository;

	[HttpPost]
	[Route("api/UserMethods.svc/ObjectExists")]
	public async Task<IActionResult> Action(
		[FromBody] ODataActionParameters actionParameters,
		CancellationToken cancellationToken)
	{
		try
		{
			// Check if the the delivered model is valid in regards to the constraints set
			if (!ModelState.IsValid)
			{
				// Each model-binding error becomes one detail. The detail uses the exception
				// message when binding threw and the plain error message otherwise, and its detail
				// code is left empty.
				var errors = new List < ODataErrorDetail >();
				foreach (var (key, value) in ModelState)
				{
					errors.AddRange(value.Errors.Select(er => new ODataErrorDetail { ErrorCode = "", Message = er.Exception?.Message ?? er.ErrorMessage}));
				}

				return BadRequest(new ODataError { Message = "Invalid input", ErrorCode = "CS-InvalidInput", Details = errors });
			}

			// This check runs before any lookup, so a busy queue is refused without touching
			// partners or configurations.
			var queueStatus = _executionQueueService.GetQueueStatus();
			if (!queueStatus.AcceptsMessages)
			{
				// Tells the client to retry after 5 seconds.
				Response.Headers.RetryAfter = new("5");
				return StatusCode(503, (new ODataError { ErrorCode = "CS-Busy", Message = queueStatus.StatusMessage }));
			}

			// A missing key or a non-string value throws here, and the catch below turns it into a
			// 400 CS-Generic.
			var connectorConfiguration = (string)actionParameters["connectorConfiguration"];

			// First throws when the caller has no "Partner" claim, and Guid.Parse throws on a
			// malformed value; both end as a 400 CS-Generic.
			var partnerId = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);

			var partner = await _partnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);

			var requestContext = _requestContextFactory
				.CreateContext(
					correlationId: Guid.NewGuid(),
					partner: partner,
					cancellationToken: cancellationToken);

			ADConnectorConfiguration? config = null;

			// A value that parses as a GUID is used as an id. Anything else, for example
			// "Production", is compared by exact, case-sensitive name against all configurations,
			// and the first match is reloaded by id with the request context.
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

			// Reached both for an unknown id and for an unmatched name; the catch turns the
			// exception into a 400.
			if (config == null)
			{
				throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");
			}

			// The identifier must equal the Identifier in the method metadata below, so that the
			// checked operation and the executed operation are the same.
			if (!_metadataAvailabilityService.IsAvailable("E30F55FD-E877-4F06-80B3-09CB8353A3E4", config))
			{
				return StatusCode(403, (new ODataError { ErrorCode = "CS-Operation-Not-Available", Message = $"Operation 'ObjectExists' is not available on configuration '{config.Name}'" }));
			}

			// DeclaringType uses '+', the separator .NET reflection uses for nested types.
			var method = new AssemblyMethodMetadata
			{
				Name = "ObjectExists",
				Identifier = "E30F55FD-E877-4F06-80B3-09CB8353A3E4",
				DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UsersV2"
			};

			var operationInformation = new OperationRuntimeConfiguration
			{
				Operation = method,
				InputRuntimeValues = new List<InputParameterRuntimeValue>
				{
					new()
					{
						// Maps the operation's input parameter to the action parameter of the same
						// name.
						Name = "input",
						Mode = RuntimeMode.VariableMapping,
						MappingExpression = "input"
					},
				}
			};

			// breakOnError is declared optional in the model, so it is mapped only when the caller
			// sent it.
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

			// The whole parameter dictionary, connectorConfiguration included, is serialized; the
			// await completes when the queued request has produced a response.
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

			// The result is read from the "Message" property, the same name passed as TargetName;
			// a missing property yields a null node.
			var node = JsonNode.Parse(response.Response)["Message"];		
			var output = System.Text.Json.JsonSerializer.Deserialize<ObjectExistsOutput>(node);

			// An operation-level failure keeps the operation's own error code, unlike the queue
			// failure above, which uses CS-Generic.
			if (output.HasFailed)
			{
				return BadRequest(new ODataError { ErrorCode = output.ErrorCode.ToString(), Message = output.ErrorMessage });
			}
			
			return Ok(output);
		}
		catch (Exception e)
		{
			// Every exception, including a cancelled request, is returned as a 400 carrying the
			// exception text.
			return BadRequest(new ODataError { Message = e.Message, ErrorCode = "CS-Generic" });
		}
	}

	/// <summary>
	/// Declares the action in the OData model. Parameter names and types must match what Action
	/// reads, and only breakOnError may be omitted.
	/// </summary>
	internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
	{
		var operation = odataBuilder.Action("ObjectExists");

		operation.Parameter<ObjectExistsInput>("input");
		operation.Parameter<bool>("breakOnError").Optional();
		operation.Parameter<string>("connectorConfiguration");

		operation.Returns<ObjectExistsOutput>();
	}

	/// <summary>
	/// Shape of this operation's "Message" payload. Results holds the operation's boolean answer,
	/// and ErrorMessage defaults to empty rather than null.
	/// </summary>
	private class ObjectExistsOutput
	{
		public bool HasFailed { get; set; }
		public string ErrorCode { get; set; }
		public bool Results { get; set; }
		public string ErrorMessage { get; set; } = string.Empty;
	}
}
