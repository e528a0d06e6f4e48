/*
 * Keeps two flags: whether an authentication is in progress, and whether one has completed. Every
 * SetAuthenticating call, true or false, resets the completed flag, so completion holds only until
 * the next start or stop.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace ElbeRix.Flow.Client.Presenter.Impl.Network
{
	public class AuthenticationState : IAuthenticationState
	{
		private bool _authenticating;
		private bool _completed;

		public void SetAuthenticating(bool state)
		{
			_authenticating = state;
			_completed = false;
		}

		public bool IsAuthenticating()
		{
			return _authenticating;
		}

		public void SetAuthenticationCompleted()
		{
			_completed = true;
		}

		public bool IsAuthenticationComplete()
		{
			return _completed;
		}
	}
}
