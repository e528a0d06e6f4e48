/*
 * Exposes the ByLoginName variant of the group operation as an OData POST action whose call blocks
 * until the execution queue returns a reply. Action checks model state and queue capacity,
 * identifies the partner from the Partner claim, resolves the connector configuration by GUID or
 * by name, and refuses with 403 if the operation is not available there. The operation's identity
 * and parameter mappings are encoded to Base64 and queued with the JSON of all action parameters,
 * and the reply's Message payload is deserialized into the private output type. AddToModelBuilder
 * registers the matching action, its parameters and its return type in the OData model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.OData.Formatter;
using Microsoft.AspNetCore.OData.Routing.Controllers;
using Microsoft.OData.ModelBuilder;
using Microsoft.AspNetCore.Http;
using Elberix.Connector.AD.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Shared.Execution;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Microsoft.OData;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Shared.Configuration.Model;
using static Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations.GroupsV2;
using Elberix.Connector.AD.Areas.Operations.Model;

namespace Elberix.Connector.AD.Areas.Execution.API.OData.GroupMethods {
	/// <summary>
	/// Both attributes name only an authentication scheme; the partner identity comes from the
	/// Partner claim that Action reads.
	/// </summary>
	[Authorize(AuthenticationSchemes = "PartnerApiKeyAuthenticationHandler")]
	[Authorize(AuthenticationSchemes = "BasicAuthenticationHandler")]
	public class GetListOfGroupsBasedOnCriteriaByLoginName : ODataController {
		private IExecutionQueueService executionQueueService;
		private IPartnerManagementQueueService partnerManagementQueueService;
		private IKnownTypeRepository knownTypeRepository;
		private IRequestContextFactory requestContextFactory;
		private IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService;
		private IConfigurationRepository<ADConnectorConfiguration> configurationRepository;

		public GetListOfGroupsBasedOnCriteriaByLoginName (
			IExecutionQueueService executionQueueService,
            IPartnerManagementQueueService partnerManagementQueueService,
			IKnownTypeRepository knownTypeRepository,
			IRequestContextFactory requestContextFactory,
			IMetadataAvailabilityService<ADConnectorConfiguration> metadataAvailabilityService,
			IConfigurationRepository<ADConnectorConfiguration> configurationRepository)
		{
			this.executionQueueService = executionQueueService;
			this.partnerManagementQueueService = partnerManagementQueueService;
			this.knownTypeRepository = knownTypeRepository;
			this.requestContextFactory = requestContextFactory;
			this.metadataAvailabilityService = metadataAvailabilityService;
			this.configurationRepository = configurationRepository;
		}

		[HttpPost("api/GroupMethods.svc/GetListOfGroupsBasedOnCriteriaByLoginName")]
		public async Task<IActionResult> Action(ODataActionParameters actionParameters, CancellationToken cancellationToken) {
			try {
				// Details keep an empty error code, and each message prefers a binding exception's
				// text over the stored error message.
				if (!ModelState.IsValid) {
					var modelStateErrors = new List<ODataErrorDetail>();
					foreach (var (_, entry) in ModelState) {
						modelStateErrors.AddRange(entry.Errors.Select(er => new ODataErrorDetail {
							ErrorCode = "",
							Message = er.Exception?.Message ?? er.ErrorMessage
						}));
					}

					return BadRequest(new ODataError {
						Message = "Invalid input",
						ErrorCode = "CS-InvalidInput",
						Details = modelStateErrors
					});
				}

				var queueStatus = executionQueueService.GetQueueStatus();

				// When the queue accepts no messages, the action returns 503 CS-Busy with the
				// queue's status message and a five-second Retry-After.
				if (!queueStatus.AcceptsMessages) {
					Response.Headers.RetryAfter = "5";
					return StatusCode(StatusCodes.Status503ServiceUnavailable, new ODataError {
						ErrorCode = "CS-Busy",
						Message = queueStatus.StatusMessage,
					});
				}


				string connectorConfiguration = (string)actionParameters["connectorConfiguration"];

				// First throws when the Partner claim is absent, and Guid.Parse throws on a
				// non-GUID value; both end as a 400 with CS-Generic. Each request gets a fresh
				// GUID for its context.
				var partnerId = Guid.Parse(User.Claims.First(c => c.Type == "Partner").Value);
				IPartner partnerInformation = await partnerManagementQueueService.GetPartnerById(partnerId, cancellationToken);
				var context = requestContextFactory.CreateContext(Guid.NewGuid(), partnerInformation, cancellationToken);

				ADConnectorConfiguration config = null;
				// Text that parses as a GUID is treated as an id; otherwise it is matched exactly
				// against the names of all configurations.
				if (Guid.TryParse(connectorConfiguration, out var confId)) {
					config = await configurationRepository.GetConfigurationByIdAsync(confId, context, cancellationToken);
				} else {
					var configurations = await configurationRepository.GetAllConfigurationsAsync(cancellationToken);
					// config first holds the first name match from the list and is then replaced
					// by the copy loaded by Id with the request context; a name with no match
					// leaves it null.
					config = configurations.FirstOrDefault(c => c.Name == connectorConfiguration);
					if (config != null) {
						config = await configurationRepository.GetConfigurationByIdAsync(config.Id, context, cancellationToken);
					}
				}
				// This is reached when neither the id nor the name resolved; the catch reports
				// this text as a 400 with CS-Generic.
				if (config == null) {
					throw new Exception($"Connector configuration with name '{connectorConfiguration}' does not exist");
				}
				// The check uses the same identifier as operationUid; an unavailable operation
				// gives a 403 that names the configuration.
				if (!metadataAvailabilityService.IsAvailable("22C1AA9B-C845-4970-8C15-118AF332CC20", config)) {
					return StatusCode(StatusCodes.Status403Forbidden, new ODataError {
						ErrorCode = "CS-Operation-Not-Available",
						Message = $"Operation 'GetListOfGroupsBasedOnCriteriaByLoginName' is not available on configuration '{config.Name}'"
					});
				}

				var operationUid = "22C1AA9B-C845-4970-8C15-118AF332CC20";
				var operation = new AssemblyMethodMetadata {
					Name = "GetListOfGroupsBasedOnCriteriaByLoginName",
					Identifier = operationUid,
					DeclaringType = "Elberix.Connector.AD.Areas.Operations.ActiveDirectoryOperations+GroupsV2"
				};

				// 'input' is mapped on every call to the action parameter of that name.
				var runtimeConfiguration = new OperationRuntimeConfiguration {
					Operation = operation,
					InputRuntimeValues = new List<InputParameterRuntimeValue> {
						new InputParameterRuntimeValue {
							Name = "input",
							Mode = RuntimeMode.VariableMapping,
							MappingExpression = "input",
						}
					}
				};
				// Only a client-supplied breakOnError gets mapped; when it is absent, this request
				// passes no value for it.
				if (actionParameters.ContainsKey("breakOnError")) {
					runtimeConfiguration.InputRuntimeValues.Add(new InputParameterRuntimeValue {
						Name="breakOnError",
						Mode = RuntimeMode.VariableMapping,
						MappingExpression = "breakOnError",
					});
				}
				var opInfo = OperationRuntimeConfigurationUtils.ToBase64(runtimeConfiguration, knownTypeRepository.KnownTypes);

				// Parameters carries every action parameter as JSON, and ConnectorId ties the
				// execution to the resolved configuration.
				ExecutionResponseMessage responseMessage = await executionQueueService.AddSynchronousRequestAndWaitForResponse(new ExecutionRequestMessage {
					OperationInformation = opInfo,
					Parameters = JsonSerializer.Serialize(actionParameters),
					CorrelationId = context.CorrelationId,
					ConnectorId = config.Id,
					FlowUser = "OData API",
					TargetName = "Message",
					CreationTime=DateTime.UtcNow
				}, context, cancellationToken);

				// A failed queue reply returns its ErrorMessage as a 400 with CS-Generic, without
				// the response being parsed.
				if (responseMessage.HasFailed) {
					return BadRequest(new ODataError {
						Message = responseMessage.ErrorMessage,
						ErrorCode = "CS-Generic",
					});
				} else {
					// Message matches the TargetName sent in the request; its JSON is bound by
					// property name to the output type.
					var response = JsonNode.Parse(responseMessage.Response);
					var message = response["Message"];
					var operationResult = JsonSerializer.Deserialize<GetListOfGroupsBasedOnCriteriaByLoginNameOutput>(message);
					// A failure reported inside the output keeps the operation's ErrorCode;
					// success returns the whole output object, Results included, as 200.
					if (operationResult.HasFailed) {
						return BadRequest(new ODataError {
							ErrorCode = operationResult.ErrorCode.ToString(),
							Message = operationResult.ErrorMessage
						});
					} else {
						return Ok(operationResult);
					}
				}
			} catch (Exception e) {
				// Every exception from the steps above, cancellation included, is reported as a
				// 400 with CS-Generic that carries only its message.
				return BadRequest(new ODataError {
					Message = e.Message,
					ErrorCode = "CS-Generic",
				});
			}
		}

		/// <summary>
		/// This private output shape serves both deserialization and the OData return type;
		/// ErrorMessage defaults to empty.
		/// </summary>
		private class GetListOfGroupsBasedOnCriteriaByLoginNameOutput {
			public bool HasFailed {
				get;
				set;
			}

			public string ErrorCode {
				get;
				set;
			}

			public List<ADGroupDetail> Results {
				get;
				set;
			}

			public string ErrorMessage {
				get;
				set;
			} = string.Empty;
		}

		/// <summary>
		/// The parameter names here are the keys Action reads from actionParameters and the mapping
		/// expressions it sends; renaming one side alone leaves Action reading a key that is not
		/// there.
		/// </summary>
		internal static void AddToModelBuilder (ODataConventionModelBuilder odataBuilder)
		{
			var controllerFunction = odataBuilder.Action("GetListOfGroupsBasedOnCriteriaByLoginName");

			controllerFunction.Parameter<GetListOfGroupsBasedOnCriteriaByLoginNameInput>("input");
			controllerFunction.Parameter<bool>("breakOnError").Optional();
			controllerFunction.Parameter<string>("connectorConfiguration"); // Configuration name
			controllerFunction.Returns<GetListOfGroupsBasedOnCriteriaByLoginNameOutput>();
		}
	}
}
