/*
 * Supplies the two external-authentication messages. The translations delegate is called on every
 * property read, so a change of translations appears without rebuilding this object.
 */
using System;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Network
{
	public class ExternalAuthenticationStrings : IExternalAuthenticationStrings
	{
		private readonly Func<Translations> _translations;

		public ExternalAuthenticationStrings(Func<Translations> translations)
		{
			_translations = translations;
		}

		public string AuthenticationCancelled => _translations().ExternalAuthenticationError;
		public string DeviceMissingRequiredBrowser => _translations().ExternalAuthenticationBrowserError;
	}
}
