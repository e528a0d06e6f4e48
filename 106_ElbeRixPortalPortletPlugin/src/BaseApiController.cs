/*
 * Gives API controllers cached access to values taken from the request: the userid, language,
 * environment and token cookies, plus a session looked up by the token. Each cookie property reads
 * its cookie on first access and keeps the value in a field. Session gets the session service from
 * the request's dependency scope and queries it with Token.
 */
using System.Linq;
using System.Net.Http;
using ElbeRix.Portal.DTO.Session;
using ElbeRix.Portal.Services.Session;
using System.Web.Http;

namespace ElbeRix.Portal.PortletPlugin
{
	public class BaseApiController : ApiController
	{
		/// <summary>
		/// These fields belong to the controller instance, so cached values last only as long as
		/// that instance.
		/// </summary>
		private string _userName;
		private string _language;
		private string _environment;
		private string _token;
		private SessionDto _session;

		public SessionDto Session 
		{
			get
			{
				// A null result from Get is not cached, so the next access repeats the lookup.
				if (_session == null) 
				{
					var portalSessionService = (PortalSessionService)Request.GetDependencyScope().GetService(typeof(PortalSessionService));
					_session = portalSessionService.Get(Token);
				}
				return _session;
			}
		}

		public string UserName
		{
			get
			{
				// A missing or empty cookie leaves the field empty, so the header is read again on
				// each access until a value is found.
				if (string.IsNullOrEmpty(_userName))
				{
					var cookies = Request.Headers.GetCookies("userid").FirstOrDefault();
					if (cookies != null)
					{
						_userName = cookies["userid"].Value;
					}
				}
				return _userName;
			}
		}

		public string Language
		{
			get
			{
				if (string.IsNullOrEmpty(_language))
				{
					var cookies = Request.Headers.GetCookies("language").FirstOrDefault();
					if (cookies != null)
					{
						_language = cookies["language"].Value;
					}
				}
				return _language;
			}
		}

		public string Environment
		{
			get
			{
				if (string.IsNullOrEmpty(_environment))
				{
					var cookies = Request.Headers.GetCookies("environment").FirstOrDefault();
					if (cookies != null)
					{
						_environment = cookies["environment"].Value;
					}
				}
				return _environment;
			}
		}

		public string Token
		{
			get
			{
				if (string.IsNullOrEmpty(_token))
				{
					var cookies = Request.Headers.GetCookies("token").FirstOrDefault();
					if (cookies != null)
					{
						_token = cookies["token"].Value;
					}
				}
				return _token;
			}
		}
	}
}
