/*
 * Extension method that wraps every translation that Translations holds for a given name in a new
 * SharedMultilanguageString.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Runtime.Extensions
{
    internal static class TranslationsExtensions
    {
        public static SharedMultilanguageString GetSharedMultilanguageString(this Translations translations, string name)
        {
            return new(translations.GetAllTranslations(name));
        }
    }
}
