/*
 * Runs the remove-user-from-group operation over OData by queuing a synchronous execution request
 * and relaying the connector's answer. Before queuing, the action rejects invalid input, a busy
 * queue, an unknown configuration, or an operation not enabled for that configuration, each with
 * its own status and error code. The accepted request is sent as a serialized operation
 * description plus the raw parameters. The reply's "Message" payload is deserialized into a
 * private output type. AddToModelBuilder publishes the action's parameters to the shared EDM
 * model, and Action reads those same keys back.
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
	/// <summary>
	/// Both attributes' schemes are merged into one policy, so a request authenticated by either
	/// handler is accepted.
	/// </summary>
	[Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
	[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
	public class RemoveUserAccountFromGroup : ODataController
	{
		/// <summary>
		/// Injected through the constructor and never reassigned.
		/// </summary>
		private IExecutionQueueService _executionQueueService;
		private IPartnerManagementQueueService _partnerManagementQueueService;
		private IKnownTypeRepository _knownTypeRepository;
		private IRequestContextFactory _requestContextFactory;
		private IMetadataAvailabilityService<ADConnectorConfiguration> _metadataAvailabilityService;
		private IConfigurationRepository<ADConnectorConfiguration> _configurationRepository;

		public RemoveUserAccountFromGroup(IExecutionQueueService executionQueueService, IPartnerManagementQueueService partnerManagementQueueService, IKnownTypeRepository knownTypeRepository, IRequestContextFactory requestContextFactory, IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService, IConfigurationRepository<ADConnectorConfiguration> configurationRepository)
		{
			_executionQueueService = executionQueueService;
			_partnerManagementQueueService = partnerManagementQueueService;
			_knownTypeRepository = knownTypeRepository;
			_requestContextFactory = requestContextFactory;
			_metadataAvailabilityService = metadataAvailabilityService;
			_configurationRepository = configurationRepository;
		}

		[HttpPost("api/UserToGroupMethods.svc/RemoveUserAccountFromGroup")]
		public async Task<IActionResult> Action(ODataActionParameters actionParameters, CancellationToken cancellationToken)
		{
			try
			{
				// Errors are gathered across all ModelState entries; per error, the exception
				// message is used when present, otherwise the error text.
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

				// The busy check comes first so a saturated queue costs no lookups; the
				// Retry-After header tells clients to wait 5 seconds.
				var queueStatus = _executionQueueService.GetQueueStatus();
				if (!queueStatus.AcceptsMessages)
				{
					Response.Headers.RetryAfter = new StringValues("5");
					return StatusCode(503, new ODataError() {ErrorCode = "CS-Busy", Message = queueStatus.StatusMessage});
				}
			
				// A missing connectorConfiguration key makes the indexer throw, which the catch
				// reports as 400 CS-Generic.
				var connectorConfiguration = (string)actionParameters["connectorConfiguration"];
				// The caller's partner comes from the "Partner" claim, which must hold a GUID. A
				// missing claim or bad format throws and ends in the catch.
				var userPartnerInfo = User.Claims.First(c => c.Type == "Partner").Value;
				var userPartnerId = Guid.Parse(userPartnerInfo);
				var partner = await _partnerManagementQueueService.GetPartnerById(userPartnerId, cancellationToken);
				
				// The generated correlation id is reused as the queued message's CorrelationId.
				var executionContext = _requestContextFactory.CreateContext(
					correlationId: Guid.NewGuid(),
					partner: partner,
					cancellationToken: cancellationToken);
				
				ADConnectorConfiguration? config = null;

				// A value that parses as a GUID is used as an id. Anything else is compared by
				// exact string equality against all configuration names; on a hit, the
				// configuration is fetched again by id with the execution context.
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

				// No matching configuration throws, producing 400 CS-Generic with this message.
				if (config == null)
				{
					throw new Exception($"Connector configuration with name \'{connectorConfiguration}\' does not exist");
				}
				
				// Uses the same identifier as the method metadata below; the two must change
				// together.
				if(!_metadataAvailabilityService.IsAvailable("3EDFC429-13F4-4426-85BD-1B5011ECF663", config))
				{
				  return StatusCode(403, new ODataError() {ErrorCode = "CS-Operation-Not-Available", Message = $"Operation 'RemoveUserAccountFromGroup' is not available on configuration '{config.Name}'"});
				}

				// The '+' in DeclaringType is reflection's notation for a nested type.
				var method = new AssemblyMethodMetadata()
				{
					   Name = "RemoveUserAccountFromGroup",
					   Identifier = "3EDFC429-13F4-4426-85BD-1B5011ECF663",
					   DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+UserToGroupV2"
								
				};
							
				var operationInformation = new OperationRuntimeConfiguration();
				operationInformation.Operation = method;
				// The mandatory "input" mapping is always present. The "breakOnError" mapping is
				// added only when the optional parameter was supplied.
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

				// The full parameter dictionary is serialized as-is, and the mapping expressions
				// resolve against its keys. The call waits for the execution's response, and
				// TargetName "Message" is the property read from it afterwards.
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

					// This is a queue or execution failure, reported with the generic code.
					if (result.HasFailed)
				{
					return BadRequest(new ODataError(){Message = result.ErrorMessage, ErrorCode = "CS-Generic"});
				}
				
				// The operation's output sits under the response's "Message" property.
				var assemblyOutput = JsonNode.Parse(result.Response)["Message"];
				
				var val = JsonSerializer.Deserialize<RemoveUserAccountFromGroupOutput>(assemblyOutput);
				
				// When the operation reports failure, its error code and message are passed
				// through in a 400 response.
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
		/// The hosting startup calls this while building the model; "breakOnError" is optional, and
		/// the other two parameters are always declared.
		/// </summary>
		internal static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)
		{
			var method = odataBuilder.Action("RemoveUserAccountFromGroup");
			method.Parameter<Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations.UserToGroupV2.RemoveUserAccountFromGroupInput>("input");
			method.Parameter<bool>("breakOnError").Optional();
			method.Parameter<string>("connectorConfiguration");
			method.Returns<RemoveUserAccountFromGroupOutput>();
		}

		/// <summary>
		/// Matched case-sensitively by default System.Text.Json deserialization, so property names
		/// must equal those in the operation's JSON output.
		/// </summary>
		private class RemoveUserAccountFromGroupOutput
		{
			public bool HasFailed { get; set; }
	        public string ErrorCode { get; set; }
	        public bool Results { get; set; }
	        public string ErrorMessage { get; set; } = string.Empty;
		}
	}
}
