/*
 * Wraps the flow server's data-source endpoints. It reads a workflow's data-source configuration,
 * lists workflow tree items, runs a workflow for its data and lists the field names of an output
 * variable. Each call adds the sitting key and shared secret as headers, deserializes a
 * FlowServerResponse envelope and unwraps it through the injected validator, which throws on
 * failure. Sequence results are returned as arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NServiceKit.Text;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Misc;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.DataOverWorkflow;
using ElbeRix.Flow.Communication.DC.Portal.Flow;
using ElbeRix.Portal.Services.ApiCall;

namespace ElbeRix.Portal.Services.DataSource
{
	public class DataSourceService : IDataSourceService
	{
		private readonly IResponseValidator responseValidator;

		public DataSourceService(IResponseValidator responseValidator)
		{
			this.responseValidator = responseValidator ?? throw new ArgumentNullException(nameof(responseValidator));
		}

		public SharedDataSourceWorkflowConfig GetDataSourceWorkflowConfig(Guid sittingKey, Guid workflowIdentifier)
		{
			// The Guid is concatenated in its default hyphenated form and needs no escaping.
			var flowResult = (CommonWebConfiguration.FlowServerAddress + "PortalDataSourceGetDataSourceWorkflowConfig?WORKFLOW_IDENTITY=" + workflowIdentifier)
				.GetJsonFromUrl(webReq =>
				{
					webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
					webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
				}).FromJson<FlowServerResponse<SharedDataSourceWorkflowConfig>>();

			return responseValidator.Check(flowResult);
		}

		public WorkflowTreeItem[] GetDataSourceWorkflowItems(Guid sittingKey, string language, bool includeDataSourceItems)
		{
			// The bool is interpolated as "True" or "False".
			var flowResult = ($"{CommonWebConfiguration.FlowServerAddress}PortalDataSourceGetDataSourceWorkflowItems?LANGUAGE_CODE={Uri.EscapeDataString(language ?? string.Empty)}&INCLUDE_DATA_SOURCE_ITEMS={includeDataSourceItems}")
				.GetJsonFromUrl(webReq =>
				{
					webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
					webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
				}).FromJson<FlowServerResponse<IEnumerable<WorkflowTreeItem>>>();

			// ToArray runs after validation, so a failed response throws before any array is
			// built.
			return responseValidator.Check(flowResult).ToArray();
		}

		public WorkflowTreeItem[] GetDataSourceWorkflowList(Guid sittingKey, string language)
		{
			var flowResult = (CommonWebConfiguration.FlowServerAddress + $"PortalDataSourceGetDataSourceWorkflowList?LANGUAGE_CODE=" + Uri.EscapeDataString(language ?? string.Empty))
				.GetJsonFromUrl(webReq =>
				{
					webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
					webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
				}).FromJson<FlowServerResponse<IEnumerable<WorkflowTreeItem>>>();

			return responseValidator.Check(flowResult).ToArray();
		}

		/// <summary>
		/// Posts the request object as the JSON body instead of using query parameters.
		/// </summary>
		public SharedDataSourceWorkflowResponse GetWorkflowData(Guid sittingKey, SharedDataSourceWorkflowRequest dataSourceRequest)
		{
			var flowResult = (CommonWebConfiguration.FlowServerAddress + "PortalDataSourceGetWorkflowData")
				.PostJsonToUrl(dataSourceRequest,
					webReq =>
					{
						// The timeout is 600000 ms, which is ten minutes, because a workflow run
						// can take much longer than a simple lookup.
						webReq.Timeout = 600000;
						webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
						webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
					}).FromJson<FlowServerResponse<SharedDataSourceWorkflowResponse>>();

			return responseValidator.Check(flowResult);
		}

		public string[] GetWorkflowDataFieldNames(Guid sittingKey, Guid workflowIdentifier, string outputVariableName)
		{
			// Both the workflow Guid and the output variable name are put into the query string.
			var flowResult = (CommonWebConfiguration.FlowServerAddress + $"PortalDataSourceGetWorkflowDataFieldNames?WORKFLOW_IDENTITY={workflowIdentifier}&CUSTOM_PROPERTY_NAME={outputVariableName}")
				.GetJsonFromUrl(webReq =>
				{
					webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
					webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
				}).FromJson<FlowServerResponse<IEnumerable<string>>>();

			return responseValidator.Check(flowResult).ToArray();
		}
	}
}
