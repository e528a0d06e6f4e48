/*
 * Signs users in and out of the flow server and keeps the resulting web session in the cache. Most
 * entry points ask flowClientProvider for a client for the request, language, device and user,
 * then call MakeContact. On success they start or restore a flow session, wrap it in a WebSession
 * over a RuntimeSession, and store it with cacheDataProvider.SetSession. When contact fails, they
 * throw FlowClientUserMessageException with the transport exception's message. LogOut,
 * RefreshTokens and TakeBackSitting act on an existing session through webSession.Work.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Misc;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Authentication;
using ElbeRix.Framework.Localization;
using Newtonsoft.Json;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
	public class WebAuthenticationService : IWebAuthenticationService
	{
		private readonly ICacheDataProvider cacheDataProvider;
		private readonly IFlowClientProvider flowClientProvider;

		public WebAuthenticationService(ICacheDataProvider cacheDataProvider, IFlowClientProvider flowClientProvider)
		{
			this.cacheDataProvider = cacheDataProvider ?? throw new ArgumentNullException(nameof(cacheDataProvider));
			this.flowClientProvider = flowClientProvider ?? throw new ArgumentNullException(nameof(flowClientProvider));
		}

		public async Task<SharedSession> LogIn(HttpContext context, string user, string password, string bearerToken, string language, string deviceId, IEnumerable<SharedExternalCredential> externalCredentials)
		{
			// A null credentials list becomes empty, so StartSession always receives a collection.
			if (externalCredentials == null)
			{
				externalCredentials = new List<SharedExternalCredential>();
			}

			// The language code is checked before any server contact, so a bad code fails fast
			// with ArgumentException.
			if (!new LanguageCodeFormatValidator().IsValid(language))
			{
				throw new ArgumentException("Invalid language code.");
			}

			var flowServerContactResult = await this.flowClientProvider.GetFlowClient(context, language, deviceId, user).MakeContact();

			if (flowServerContactResult.IsSuccess)
			{
				var flowSession = await flowServerContactResult.Result.StartSession(user, password, externalCredentials, bearerToken);

				var session = new WebSession(new RuntimeSession(flowSession));

				cacheDataProvider.SetSession(context, session, true);

				// The shared session is returned to the caller, while the cached WebSession keeps
				// the full flow session for later requests.
				return flowSession.SharedSession;
			}

			throw new FlowClientUserMessageException((flowServerContactResult.Failure.TransportException).Message);
		}

		public async Task<SharedSession> LogInWithIdToken(
			HttpContext context,
			SharedOpenIdAuthenticationInfo authenticationInfo,
			string language,
			string deviceId,
			IEnumerable<SharedExternalCredential> externalCredentials)
		{
			if (externalCredentials == null)
			{
				externalCredentials = new List<SharedExternalCredential>();
			}

			if (!new LanguageCodeFormatValidator().IsValid(language))
			{
				throw new ArgumentException("Invalid language code.");
			}

			// The client is chosen by the user name in the OpenId info, and the identity token is
			// what starts the session.
			var flowServerContactResult = await this.flowClientProvider.GetFlowClient(context, language, deviceId, authenticationInfo.UserName).MakeContact();

			if (flowServerContactResult.IsSuccess)
			{
				var flowSession = await flowServerContactResult.Result.StartSessionWithOpenIdAndExternalCredentials(authenticationInfo.IdentityToken, externalCredentials);
				// The OpenId info is stored on the session so RefreshTokens can later replace its
				// tokens in place.
				flowSession.SetOpenIdAuthenticationInfo(authenticationInfo);

				var session = new WebSession(new RuntimeSession(flowSession));

				cacheDataProvider.SetSession(context, session, true);

				return flowSession.SharedSession;
			}

			throw new FlowClientUserMessageException((flowServerContactResult.Failure.TransportException).Message);
		}

		public async Task LogOut(IWebSession webSession)
		{
			// The server logout is awaited before the cache entry is removed. If it throws, the
			// session stays cached.
			await webSession.Work(async session => { await session.LogOut().ConfigureAwait(false); }).ConfigureAwait(false);
			// The cache entry is keyed by the sitting key's string form.
			cacheDataProvider.RemoveSession(webSession.FlowSittingKey.ToString());
		}

		public void RefreshTokens(IWebSession webSession, SharedOpenIdAuthenticationInfo openIdInfo)
		{
			webSession.Work(session =>
			{
				// All three tokens are overwritten on the existing OpenId info object. This
				// assumes the session was created with OpenId info set.
				session.FlowSession.OpenIdAuthenticationInfo.AccessToken = openIdInfo.AccessToken;
				session.FlowSession.OpenIdAuthenticationInfo.RefreshToken = openIdInfo.RefreshToken;
				session.FlowSession.OpenIdAuthenticationInfo.IdentityToken = openIdInfo.IdentityToken;
			});
		}

		public async Task<SharedSession> RestoreSession(HttpContext context, string user, string language, string sittingKey, string deviceId)
		{
			var flowServerContactResult = await this.flowClientProvider.GetFlowClient(context, language, deviceId, user).MakeContact();

			if (flowServerContactResult.IsSuccess)
			{
				// Restoring reuses the server-side sitting given by sittingKey rather than
				// authenticating again, then caches it like a new login.
				var flowSession = await flowServerContactResult.Result.RestoreSession(sittingKey);

				var session = new WebSession(new RuntimeSession(flowSession));

				cacheDataProvider.SetSession(context, session, true);

				return flowSession.SharedSession;
			}

			throw new FlowClientUserMessageException((flowServerContactResult.Failure.TransportException).Message);
		}

		public Task<SharedSession> JoinTransactionSession(HttpContext context, string user, string language, string deviceId)
		{
			// Joining is a plain LogIn with an empty password, no bearer token and no external
			// credentials.
			return this.LogIn(context, user, string.Empty, null, language, deviceId, null);
		}

		public async Task<SharedRequiredCredentialCollection> GetRequiredExternalCredentials(HttpContext context, string userName, string deviceId)
		{
			// This call always uses the language "en", whatever the caller's language.
			var flowServerContactResult = await this.flowClientProvider.GetFlowClient(context, "en", deviceId, userName).MakeContact();
			if (flowServerContactResult.IsSuccess)
			{
				return await flowServerContactResult.Result.GetRequiredExternalCredentials(userName);
			}

			throw new FlowClientUserMessageException((flowServerContactResult.Failure.TransportException).Message);
		}

		public Task TakeBackSitting(IWebSession webSession)
		{
			return webSession.Work(async session => { await session.TakeBackSitting().ConfigureAwait(false); });
		}

		[Obsolete]
		public string DecodeHeaderValue(string encoded)
		{
			// Each %hh escape, hex digits in either case, becomes the single char with that code.
			// For example, "a%20b" becomes "a b". Text without escapes is returned unchanged.
			return Regex.Replace(encoded, "%([0-9a-f]{2})",
				m => new string((char)Convert.ToInt32(m.Groups[1].Value, 16), 1),
				RegexOptions.IgnoreCase);
		}

		public async Task<SharedUltimateOpenIdConfiguration> GetOpenIdConfiguration(HttpContext context, string language, string deviceId)
		{
			var flowServerContactResult = await this.flowClientProvider.GetFlowClient(context, language, deviceId, null).MakeContact();

			if (flowServerContactResult.IsSuccess)
			{
				// The OpenId configuration is read from the contact result, so no session is
				// started or cached.
				return flowServerContactResult.Result.OpenIdConfiguration;
			}

			throw new FlowClientUserMessageException(flowServerContactResult.Failure.TransportException.Message);
		}
	}
}
