/*
 * Runs the RemoveGroup operation through an OData POST action, following the same request path as
 * the group existence check. After the request is validated and the queue has capacity, the
 * caller's partner comes from the "Partner" claim. The connector configuration is then resolved by
 * GUID or by name, and the operation's availability on it is confirmed. The call is queued
 * synchronously and its "Message" payload is deserialized as an OperationResult. AddToModelBuilder
 * registers the same parameter names that Action reads.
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
/// Action parses the "Partner" claim as a GUID; a missing or invalid claim throws and becomes a 400
/// response.
/// </summary>
[Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
public class RemoveGroup : ODataController
{
	private readonly IExecutionQueueService _executionQueueService;
	private readonly IPartnerManagementQueueService _partnerManagementQueueService;
	private readonly IKnownTypeRepository _knownTypeRepository;
	private readonly IRequestContextFactory _requestContextFactory;
	private readonly IMetadataAvailabilityService<ADConnectorConfiguration> _availabilityService;
	private readonly IConfigurationRepository<ADConnectorConfiguration> _configurationRepository;


	public RemoveGroup(IExecutionQueueService executionQueueService, IPartnerManagementQueueService partnerManagementQueueService, IKnownTypeRepository knownTypeRepository, IRequestContextFactory requestContextFactory, IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService, IConfigurationRepository<ADConnectorConfiguration> configurationRepository)
	{
		_executionQueueService = executionQueueService;
		_partnerManagementQueueService = partnerManagementQueueService;
		_knownTypeRepository = knownTypeRepository;
		_requestContextFactory = requestContextFactory;
		_availabilityService = metadataAvailabilityService;
		_configurationRepository = configurationRepository;
	}

	// POST /api/GroupMethods.svc/RemoveGroup

	[HttpPost("api/GroupMethods.svc/RemoveGroup")]
	public async Task<IActionResult> Action(ODataActionParameters actionParameters, CancellationToken cancellationToken)
	{
		try
		{
			// Every model-state error becomes one detail, carrying the exception message when
			// present and the error message otherwise.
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

			QueueStatus queueStatus = _executionQueueService.GetQueueStatus();

			// A queue that refuses messages answers 503 and asks the client to retry after 5
			// seconds, before any lookups take place.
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
			// The correlation id created here travels on the queued message and ties the reply to
			// this request.
			var context = _requestContextFactory.CreateContext(Guid.NewGuid(), partner, cancellationToken);



			ADConnectorConfiguration? connector = default;
			// Only a non-GUID value is looked up by name, using the first configuration whose Name
			// matches exactly.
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
					// The name match is fetched again by id so that the context-aware lookup
					// applies, as it does in the GUID branch.
					connector = await _configurationRepository.GetConfigurationByIdAsync(connector.Id, context, cancellationToken);
				}
			}

			// This throw lands in the catch below and is reported as 400 "CS-Generic".
			if (connector is null)
				throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");

			// The identifier must stay identical to the one in assemblyMethodMetadata; otherwise
			// the check and the execution would refer to different operations.
			if (!_availabilityService.IsAvailable("88955EB7-2116-4E2E-83D6-FE8CCCF8BCD1", connector))
				return StatusCode(403, new ODataError { ErrorCode = "CS-Operation-Not-Available", Message = $"Operation 'RemoveGroup' is not available on configuration '{connector.Name}'" });


			var assemblyMethodMetadata = new ApiConnector.Shared.Metadata.Model.AssemblyMethodMetadata
			{
				Name = "RemoveGroup",
				Identifier = "88955EB7-2116-4E2E-83D6-FE8CCCF8BCD1",
				DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+GroupsV2"
			};

			var operationRuntimeConfiguration = new OperationRuntimeConfiguration();
			operationRuntimeConfiguration.Operation = assemblyMethodMetadata;
			operationRuntimeConfiguration.InputRuntimeValues = new List<InputParameterRuntimeValue>
{
new InputParameterRuntimeValue
	{
		Name = "input",
		Mode = Shared.DesignTime.Model.RuntimeMode.VariableMapping,
		MappingExpression = "input"
	}
};
			// breakOnError is optional in the model, so it is mapped only when the request
			// supplied it.
			if (actionParameters.ContainsKey("breakOnError"))
				operationRuntimeConfiguration.InputRuntimeValues.Add(new InputParameterRuntimeValue
				{
					Name = "breakOnError",
					Mode = Shared.DesignTime.Model.RuntimeMode.VariableMapping,
					MappingExpression = "breakOnError"
				});


			// Parameters carries every action parameter as JSON. The awaited reply puts the
			// operation's output under the "Message" property named by TargetName.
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

			// A failed execution is reported with "CS-Generic", whereas a failure the operation
			// reports itself keeps its own ErrorCode.
			if (executionResponseMessage.HasFailed)
			{
				return BadRequest(new ODataError { Message = executionResponseMessage.ErrorMessage, ErrorCode = "CS-Generic" });
			}

			var jsonNode = JsonNode.Parse(executionResponseMessage.Response)!["Message"]!;

			// The payload is read as OperationResult with case-sensitive property matching, and on
			// success it is returned unchanged.
			var result = JsonSerializer.Deserialize<OperationResult>(jsonNode);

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
		// Parameter names here must stay in step with the keys used in Action and its mapping
		// expressions.
		var action = odataBuilder.Action("RemoveGroup");
		action.Parameter<RemoveGroupInput>("input");
action.Parameter<bool>("breakOnError").Optional();
		action.Parameter<string>("connectorConfiguration");
		action.Returns<OperationResult>();
	}
}
