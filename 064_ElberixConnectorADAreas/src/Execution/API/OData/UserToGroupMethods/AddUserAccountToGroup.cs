/*
 * Exposes an OData action that adds a user account to a group by handing the work to the
 * connector's execution queue and waiting for the result. A request moves through several gates in
 * order: model validation, queue capacity, partner lookup from the caller's claims, configuration
 * resolution, and an availability check for this operation. It then builds an operation
 * description and queues it with the raw action parameters. The JSON reply is unwrapped and
 * returned. AddToModelBuilder declares the same parameter names in the EDM model that the hosting
 * startup builds, so the action's signature and the keys read here must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Primitives;
using Microsoft.OData;
using Microsoft.OData.Edm;
using Microsoft.OData.ModelBuilder;
using Elberix.Connector.AD;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.AD.Areas.Operations;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Generators.API.OData;
using Elberix.Connector.Generators.API.OData.Services;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Shared.Execution;
using ODataError = Microsoft.OData.ODataError;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.UserToGroupMethods
{
	[Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
	[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
	public class AddUserAccountToGroup : ODataController
	{
		/// <summary>
		/// Set once by the constructor from dependency injection and only read afterwards.
		/// </summary>
		private IExecutionQueueService _executionQueueService;
		private IPartnerManagementQueueService _partnerManagementQueueService;
		private IKnownTypeRepository _knownTypeRepository;
		private IRequestContextFactory _requestContextFactory;
		private IMetadataAvailabilityService<ADConnectorConfiguration> _metadataAvailabilityService;
		private IConfigurationRepository<ADConnectorConfiguration> _configurationRepository;

		public AddUserAccountToGroup(IExecutionQueueService executionQueueService, IPartnerManagementQueueService partnerManagementQueueService, IKnownTypeRepository knownTypeRepository, IRequestContextFactory requestContextFactory, IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService, IConfigurationRepository<ADConnectorConfiguration> configurationRepository)
		{
			_executionQueueService = executionQueueService;
			_partnerManagementQueueService = partnerManagementQueueService;
			_knownTypeRepository = knownTypeRepository;
			_requestContextFactory = requestContextFactory;
			_metadataAvailabilityService = metadataAvailabilityService;
			_configurationRepository = configurationRepository;
		}

		[HttpPost("api/UserToGroupMethods.svc/AddUserAccountToGroup")]
		public async Task<IActionResult> Action(ODataActionParameters actionParameters, CancellationToken cancellationToken)
		{
			try
			{
				// Every error of every ModelState entry is flattened into one detail list without
				// its key. An exception message wins over the plain error text.
				if (!ModelState.IsValid)
				{
					var errors = new List<ODataErrorDetail>();
					
					foreach (var (key, value) in ModelState)
					{
					    errors.AddRange(value.Errors.Select(er => new ODataErrorDetail()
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

				// Checked before any partner or configuration lookup, so a full queue turns
				// callers away without further work and asks them to retry after 5 seconds.
				var queueStatus = _executionQueueService.GetQueueStatus();
				if (!queueStatus.AcceptsMessages)
				{
					Response.Headers.RetryAfter = new StringValues("5");
					return StatusCode(503, new ODataError() {ErrorCode = "CS-Busy", Message = queueStatus.StatusMessage});
				}
			
				// The indexer throws when the parameter is absent, and the catch below turns that
				// into a 400 CS-Generic response.
				var connectorConfiguration = (string)actionParameters["connectorConfiguration"];
				// First throws if no "Partner" claim exists, and Guid.Parse throws on a malformed
				// value. Both failures end as 400 CS-Generic.
				var userPartnerInfo = User.Claims.First(c => c.Type == "Partner").Value;
				var userPartnerId = Guid.Parse(userPartnerInfo);
				var partner = await _partnerManagementQueueService.GetPartnerById(userPartnerId, cancellationToken);
				
				// A fresh correlation id per request; it is copied into the queued message so the
				// request and its execution share one id.
				var executionContext = _requestContextFactory.CreateContext(
					correlationId: Guid.NewGuid(),
					partner: partner,
					cancellationToken: cancellationToken);
				
				ADConnectorConfiguration? config = null;

				// The parameter may hold an id or a name. For example, a GUID string is looked up
				// directly, while "Production" is matched by exact, case-sensitive name and then
				// reloaded by its id through the execution context. A name that itself parses as a
				// GUID is always treated as an id.
				if(Guid.TryParse(connectorConfiguration, out var guid))
				{
					config = await _configurationRepository.GetConfigurationByIdAsync(guid, executionContext, cancellationToken);
				}
				else
				{
					config = (await _configurationRepository.GetAllConfigurationsAsync(cancellationToken)).FirstOrDefault(c => c.Name == connectorConfiguration);
					if (config != null)
					{
						config = await _configurationRepository.GetConfigurationByIdAsync(config.Id, executionContext, cancellationToken);
					}
				}

				// An unknown configuration is raised as an exception, so the caller gets 400
				// CS-Generic with this message rather than a 404.
				if (config == null)
				{
					throw new Exception($"Connector configuration with name \'{connectorConfiguration}\' does not exist");
				}
				
				// The identifier here must equal the Identifier in the method metadata below, or
				// availability would be judged for a different operation than the one executed.
				if(!_metadataAvailabilityService.IsAvailable("B1F263E6-B77D-4189-9FC4-B2EAAB29ADC8", config))
				{
				  return StatusCode(403, new ODataError() {ErrorCode = "CS-Operation-Not-Available", Message = $"Operation 'AddUserAccountToGroup' is not available on configuration '{config.Name}'"});
				}

				// DeclaringType uses the '+' separator that reflection names give nested types.
				var method = new AssemblyMethodMetadata()
				{
					   Name = "AddUserAccountToGroup",
					   Identifier = "B1F263E6-B77D-4189-9FC4-B2EAAB29ADC8",
					   DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UserToGroupV2"
								
				};
							
				var operationInformation = new OperationRuntimeConfiguration();
				operationInformation.Operation = method;
				// "input" is always mapped. "breakOnError" is mapped only when the caller sent it,
				// matching its Optional declaration in AddToModelBuilder.
				operationInformation.InputRuntimeValues = new List<InputParameterRuntimeValue>()
				{
					new InputParameterRuntimeValue()
					{
						Name = $"input",
						Mode = RuntimeMode.VariableMapping,
		                MappingExpression = $"input"
					}
				};

				if (actionParameters.ContainsKey("breakOnError"))
				{
					operationInformation.InputRuntimeValues.Add(new InputParameterRuntimeValue()
					{
						Name = $"breakOnError",
						Mode = RuntimeMode.VariableMapping,
		                MappingExpression = $"breakOnError"
					});
				}

				// Parameters carries the whole action dictionary, including
				// connectorConfiguration, and the mapping expressions refer to its keys.
				// TargetName "Message" matches the property read from the response below.
				var result = await _executionQueueService.AddSynchronousRequestAndWaitForResponse(new ExecutionRequestMessage()
				{
					OperationInformation = operationInformation.ToBase64(_knownTypeRepository.KnownTypes),
					Parameters = JsonSerializer.Serialize(actionParameters),
					CorrelationId = executionContext.CorrelationId,
					ConnectorId = config.Id,
					FlowUser = "OData API",
					TargetName = "Message",
					CreationTime = DateTime.UtcNow
					
				}, executionContext, cancellationToken);

					// A failure of the queued execution itself, as opposed to a failure reported
					// by the operation's output.
					if (result.HasFailed)
				{
					return BadRequest(new ODataError(){Message = result.ErrorMessage, ErrorCode = "CS-Generic"});
				}
				
				// The response is a JSON object whose "Message" property holds the operation's
				// output.
				var assemblyOutput = JsonNode.Parse(result.Response)["Message"];
				
				var val = JsonSerializer.Deserialize<AddUserAccountToGroupOutput>(assemblyOutput);
				
				// An operation that ran but reported failure is returned as 400 with the
				// operation's own error code.
				if (val.HasFailed)
				{
					return BadRequest(new ODataError()
					{
						ErrorCode = val.ErrorCode.ToString(),
						Message = val.ErrorMessage
					});
				}

				return Ok(val);
			}
			catch (Exception e)
			{
				return BadRequest(new ODataError(){Message = e.Message, ErrorCode = "CS-Generic"});
			}
		}
		/// <summary>
		/// Called from the hosting startup's GetEdmModel; the parameter names declared here are the
		/// dictionary keys Action reads.
		/// </summary>
		internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
		{
			var method = odataBuilder.Action("AddUserAccountToGroup");
			method.Parameter<Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations.UserToGroupV2.AddUserAccountToGroupInput>("input");
			method.Parameter<bool>("breakOnError").Optional();
			method.Parameter<string>("connectorConfiguration");
			method.Returns<AddUserAccountToGroupOutput>();
		}

		/// <summary>
		/// Deserialized with default System.Text.Json options, whose property matching is
		/// case-sensitive, so these names must match the output JSON exactly.
		/// </summary>
		private class AddUserAccountToGroupOutput
		{
			public bool HasFailed { get; set; }
	        public string ErrorCode { get; set; }
	        public bool Results { get; set; }
	        public string ErrorMessage { get; set; } = string.Empty;
		}
	}
}
