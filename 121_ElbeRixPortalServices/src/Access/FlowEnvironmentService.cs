/*
 * Fetches the portal menus for a sitting from the flow server with an HTTP GET and returns them as
 * an array. The sitting key and shared secret go in request headers. The JSON envelope is
 * unwrapped by the injected validator, which throws when the server reports a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NServiceKit.Text;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Misc;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Portal.Flow;
using ElbeRix.Portal.Services.ApiCall;

namespace ElbeRix.Portal.Services.Access
{
	public class FlowEnvironmentService : IFlowEnvironmentService
	{
		private readonly IResponseValidator responseValidator;

		public FlowEnvironmentService(IResponseValidator responseValidator)
		{
			this.responseValidator = responseValidator ?? throw new ArgumentNullException(nameof(responseValidator));
		}

		public IEnumerable<PortalMenu> GetPortalMenus(Guid sittingKey, string languageCode)
		{
			// A null language code is sent as an empty query value; any value is escaped before it
			// is appended.
			var flowResult = (CommonWebConfiguration.FlowServerAddress + "PortalFlowEnvironmentGetPortalMenus" + "?LANGUAGE_CODE=" + Uri.EscapeDataString(languageCode ?? string.Empty))
				.GetJsonFromUrl(webReq =>
				{
					webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
					webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
				}).FromJson<FlowServerResponse<IEnumerable<PortalMenu>>>();

			// ToArray turns the result into an array before it is returned, so callers never
			// enumerate lazily.
			return responseValidator.Check(flowResult).ToArray();
		}
	}
}
