/*
 * Converts shared multilanguage strings to localized template strings and picks a single
 * translation, falling back when the requested language is missing.
 */
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class SharedMultilanguageStringExtension
    {
        public static LocalizedTemplateString ToLocalizedTemplateString(this SharedMultilanguageString shared)
        {
            if (shared == null)
                return LocalizedTemplateString.Empty;

            return LocalizedTemplateString.FromEnumerable(shared.Translations,
                t => t.LanguageCode, t => new TemplateString(t.Value));
        }

        public static string GetTranslationOrNull(this SharedMultilanguageString shared, string language)
        {
            if (shared == null)
                return null;

            if (shared.Translations == null)
                return null;

            // On duplicate language codes the first match wins.
            var translation = shared.Translations.FirstOrDefault(t => t.LanguageCode == language);

            // If the requested language is missing or empty, the first non-empty translation is
            // used. With "de" requested and [en:"", fr:"Bonjour"], this returns "Bonjour". If none
            // is non-empty, it returns null.
            if (translation == null || string.IsNullOrEmpty(translation.Value))
                translation = shared.Translations.FirstOrDefault(t => !string.IsNullOrEmpty(t.Value));

            return translation?.Value;
        }

        public static string GetDefaultValueOrNull(this SharedMultilanguageString multilanguageString)
        {
           // Takes the first translation regardless of language or emptiness, and returns null if
           // the string, its list or the first entry is null.
           return multilanguageString?.Translations?.FirstOrDefault()?.Value;
        }
    }
}
