/*
 * Lists all language codes and maps one code to its display name as an IMaybe.
 */
using ElbeRix.Framework.Util;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Preferences
{
    public interface ILanguageCollection
    {
        IEnumerable<string> AllLanguageCodes();
        IMaybe<string> NameForLanguageCode(string languageCode);
    }
}
