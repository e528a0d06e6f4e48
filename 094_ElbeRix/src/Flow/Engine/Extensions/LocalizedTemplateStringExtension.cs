/*
 * Converts a LocalizedTemplateString into the shared multilanguage transfer type, with one
 * translation per language code. The text is either the raw template text or the template resolved
 * against a trinket space. The two public converters differ only in whether they pass trinkets.
 * IfNullOrEmpty supplies a fallback string.
 */
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Text;
using T = ElbeRix.Flow.Communication.DC.SharedTranslation;


namespace ElbeRix.Flow.Engine.Extensions
{
    public static class LocalizedTemplateStringExtension
    {
        private static SharedMultilanguageString ToSharedMultiLanguageString(this LocalizedTemplateString localizedString, ITrinketSpace trinkets)
        {
            // A null source gives a new, default SharedMultilanguageString instead of null.
            if (localizedString == null)
                return new SharedMultilanguageString();

            return new SharedMultilanguageString
            {
                Translations = localizedString.LanguageCodes
                    .Select(l => new T
                    {
                        LanguageCode = l,
                        Value = trinkets == null
                            ? localizedString[l].ToString()
                            : localizedString[l].ResolveToString(trinkets)
                    })
                    .ToList()
            };
        }

        public static SharedMultilanguageString ToMultiLanguageString(this LocalizedTemplateString localizedString)
        {
            return localizedString.ToSharedMultiLanguageString(null);
        }

        public static SharedMultilanguageString ToResolvedMultiLanguageString(this LocalizedTemplateString localizedString, ITrinketSpace trinkets)
        {
            return localizedString.ToSharedMultiLanguageString(trinkets);
        }

        public static LocalizedTemplateString IfNullOrEmpty(this LocalizedTemplateString me, LocalizedTemplateString then)
        {
            // All returns true on an empty sequence, so a string with no translations also counts
            // as empty and yields the fallback.
            if (me == null || me.Translations.All(t => t.IsEmpty)) return then;
            return me;
        }
    }
}
