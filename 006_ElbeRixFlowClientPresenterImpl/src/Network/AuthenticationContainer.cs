/*
 * Holds a pending bearer token or basic credential pair and answers lookups for either kind,
 * preferring what the current runtime session already carries. Putting one kind clears the other,
 * so at most one is pending at a time. Persist copies pending basic credentials into the flow
 * session's shared session and then clears both. Each lookup calls the session supplier afresh, so
 * it reflects the session at that moment.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Network
{
	public class AuthenticationContainer : IAuthenticationStorage<BearerToken>, IAuthenticationStorage<BasicAuthenticationCredentials>, IAuthenticationContainer<FlowSession>
	{
		private readonly Func<IMaybe<RuntimeSession>> _getSession;
		private IMaybe<BasicAuthenticationCredentials> _basicAuthentication = Actually.No<BasicAuthenticationCredentials>();
		private IMaybe<BearerToken> _bearerAuthentication = Actually.No<BearerToken>();

		public AuthenticationContainer(Func<IMaybe<RuntimeSession>> getSession)
		{
			_getSession = getSession;
		}

		public void Put(BearerToken token)
		{
			// Dropping the basic credentials keeps only one kind pending, so a later Persist
			// writes nothing from an earlier basic sign-in.
			_basicAuthentication = Actually.No<BasicAuthenticationCredentials>();
			_bearerAuthentication = Actually.Yes(token);
		}

		public void Put(BasicAuthenticationCredentials credentials)
		{
			_basicAuthentication = Actually.Yes(credentials);
			_bearerAuthentication = Actually.No<BearerToken>();
		}

		public void Clear()
		{
			_basicAuthentication = Actually.No<BasicAuthenticationCredentials>();
			_bearerAuthentication = Actually.No<BearerToken>();
		}

		/// <summary>
		/// Only basic credentials are written; a pending bearer token is discarded by the Clear
		/// that follows.
		/// </summary>
		public void Persist(FlowSession session)
		{
			if (_basicAuthentication.TryGetValue(out var credentials))
			{
				session.SharedSession.BasicUser = credentials.User;
				session.SharedSession.BasicPass = credentials.Pass;
			}
			Clear();
		}

		IMaybe<BearerToken> IAuthenticationStorage<BearerToken>.GetAuthentication()
		{
			// A non-empty session access token wins; with no session, or a null or empty token,
			// the pending token is returned, which may itself be none.
			return _getSession.Invoke().Where(s => !string.IsNullOrEmpty(s.FlowSession.OpenIdAuthenticationInfo?.AccessToken)).Select(s => new BearerToken(s.FlowSession.OpenIdAuthenticationInfo.AccessToken).ToSome()).Otherwise(_bearerAuthentication);
		}

		IMaybe<BasicAuthenticationCredentials> IAuthenticationStorage<BasicAuthenticationCredentials>.GetAuthentication()
		{
			// Both user and password must be non-empty, so a session with a user but an empty
			// password falls back to the pending credentials.
			return _getSession()
				.Where(s => s.FlowSession.BasicUser?.Length > 0 && s.FlowSession.BasicPass?.Length > 0)
				.Select(s => new BasicAuthenticationCredentials(s.FlowSession.BasicUser, s.FlowSession.BasicPass).ToSome())
				.Otherwise(_basicAuthentication);
		}
	}
}
