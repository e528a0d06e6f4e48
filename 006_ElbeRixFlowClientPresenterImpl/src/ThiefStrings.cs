/*
 * Exposes three texts from a Translations instance fixed at construction. Each is read on access;
 * the message text comes from a method call.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
	public class ThiefStrings : IThiefStrings
	{
		private readonly Translations _translations;

		public ThiefStrings(Translations translations)
		{
			_translations = translations;
		}

		public string MessageText => _translations.GetInactiveSitting();
		public string TakeBackSessionText => _translations.TakeBackSitting;
		public string LogOutText => _translations.Logout;
	}
}
