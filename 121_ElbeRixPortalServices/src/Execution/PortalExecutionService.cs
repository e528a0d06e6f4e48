/*
 * Sends portal workflow execution requests to the flow server as JSON POSTs. One call creates a
 * server object and returns its Guid; the other two run a workflow, either with a transient user
 * or as a machine workflow. Each request carries the sitting key and shared secret headers, and
 * the injected validator turns a failure envelope into an exception.
 */
using System;
using NServiceKit.Text;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Misc;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Portal.Services.ApiCall;

namespace ElbeRix.Portal.Services.Execution
{
	public class PortalExecutionService : IPortalExecutionService
	{
		private readonly IResponseValidator responseValidator;

		public PortalExecutionService(IResponseValidator responseValidator)
		{
			this.responseValidator = responseValidator ?? throw new ArgumentNullException(nameof(responseValidator));
		}

		public Guid CreateServerObject(Guid sittingKey, SharedPortalWorkflow workflowModel)
		{
			// No timeout is set here, so the HTTP client's default applies, unlike the two run
			// calls.
			var flowResult = (CommonWebConfiguration.FlowServerAddress + "PortalExecutionCreateServerObject")
				.PostJsonToUrl(workflowModel,
					webReq =>
					{
						webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
						webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
					}).FromJson<FlowServerResponse<Guid>>();

			return responseValidator.Check(flowResult);
		}

		public void RunWorkflowWithTransientUser(Guid sittingKey, SharedPortalWorkflowExecution executionData)
		{
			var flowResult = (CommonWebConfiguration.FlowServerAddress + "PortalExecutionRunWorkflowWithTransientUser")
				.PostJsonToUrl(executionData,
					webReq =>
					{
						// Ten minutes (600000 ms) are allowed for the workflow to finish.
						webReq.Timeout = 600000;
						webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
						webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
					}).FromJson<FlowServerResponse<string>>();

			// The string result is discarded; Check is called only so that a failure throws.
			responseValidator.Check(flowResult);
		}

		public void RunMachineWorkflow(Guid sittingKey, SharedPortalWorkflowExecution executionData)
		{
			var flowResult = (CommonWebConfiguration.FlowServerAddress + "PortalExecutionRunMachineWorkflow")
				.PostJsonToUrl(executionData,
					webReq =>
					{
						webReq.Timeout = 600000;
						webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
						webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
					}).FromJson<FlowServerResponse<string>>();

			// As above, the call is made only to surface a failure as an exception.
			responseValidator.Check(flowResult);
		}
	}
}
