/*
 * Passes through two messages from a Translations instance fixed at construction, read on each
 * property access.
 */
using ElbeRix.Flow.Client.Presenter.Unconnected;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Unconnected
{
	public class UnconnectedViewStrings : IUnconnectedViewStrings
	{
		private readonly Translations _translations;

		public UnconnectedViewStrings(Translations translations)
		{
			_translations = translations;
		}

		public string InvalidAddress => _translations.InvalidAddress;
		public string ServerNfcInfoMessage => _translations.ServerNfcInfoMessage;
	}
}
