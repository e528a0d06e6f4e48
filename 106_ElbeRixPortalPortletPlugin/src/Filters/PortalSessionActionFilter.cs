/*
 * Blocks a Web API action unless the request's token and userRoles cookies match the stored
 * session. The roles cookie is URL-decoded, split on commas and parsed into integers. The session
 * is loaded through services built on new portal and flow units of work, which are disposed
 * afterwards. On a mismatch the stored session is cleared and AuthenticationException is thrown.
 */
using ElbeRix.Portal.DAL.NHibernateConfiguration;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.PortletPlugin.Exceptions;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Session;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace ElbeRix.Portal.PortletPlugin.Filters
{
	public class PortalSessionActionFilter : ActionFilterAttribute
	{
		#region Public methods

		public override void OnActionExecuting(HttpActionContext actionContext)
		{
			var cookies = actionContext.Request.Headers.GetCookies("token").FirstOrDefault();
			var rolesCookies = actionContext.Request.Headers.GetCookies("userRoles").FirstOrDefault();

			if (cookies != null && rolesCookies != null)
			{
				using (var unitOfWork = new PortalUnitOfWork(new PortalSession()))
				using (var flowUnitOfWork = new FlowUnitOfWork(new FlowSession()))
				{
					var portalSessionService = new PortalSessionService(new UserService(unitOfWork, flowUnitOfWork));
					var currentSession = portalSessionService.Get(cookies["token"].Value);
					var userRoles = HttpContext.Current.Server.UrlDecode(rolesCookies["userRoles"].Value).Split(',');
					var clientRoles = userRoles.Select(sValue => int.Parse(sValue.Trim())).ToList();

					// Roles are compared as sets in both directions, so order and repeats don't
					// matter. For example, the cookie "2,1,1" matches stored roles {1, 2}.
					if (currentSession.Token.ToString() != cookies["token"].Value ||
						!currentSession.UserRoles.All(clientRoles.Contains) ||
						!clientRoles.All(currentSession.UserRoles.Contains))
					{
						portalSessionService.Clear(currentSession.Token.ToString());
						throw new AuthenticationException();
					}
				}
			}
			else
			{
				throw new AuthenticationException();
			}

			base.OnActionExecuting(actionContext);
		}

		#endregion
	}
}
