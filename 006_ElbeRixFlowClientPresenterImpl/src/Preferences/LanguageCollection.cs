/*
 * Answers language queries from the server contact's language data.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Presenter.Preferences;
using ElbeRix.Flow.Client;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl.Preferences
{
	public class LanguageCollection : ILanguageCollection
	{
		private readonly FlowServerContact _server;

		public LanguageCollection(FlowServerContact server)
		{
			_server = server;
		}

		public IEnumerable<string> AllLanguageCodes() => _server.LanguageCodes;

		public IMaybe<string> NameForLanguageCode(string languageCode)
		{
			// The match is ordinal and ignores case, and the first match wins: "EN" finds an entry
			// coded "en". With no match the result is none.
			return _server.Languages.FirstOrNone(l => l.Code.Equals(languageCode, StringComparison.OrdinalIgnoreCase))
							.Select(l => l.Name);
		}
	}
}
