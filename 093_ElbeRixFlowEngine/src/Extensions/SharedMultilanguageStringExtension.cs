/*
 * Reads and converts SharedMultilanguageString values. It turns them into LocalizedTemplateString,
 * or picks one translation either by language with fallback or simply as the first entry.
 */
using System.Diagnostics.CodeAnalysis;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Communication.DC;
using System.Linq;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class SharedMultilanguageStringExtension
    {
        public static LocalizedTemplateString ToLocalizedTemplateString(this SharedMultilanguageString shared)
        {
            // Null maps to LocalizedTemplateString.Empty rather than null.
            if(shared == null)
                return LocalizedTemplateString.Empty;

            return LocalizedTemplateString.FromEnumerable(shared.Translations, t => t.LanguageCode,
                t => new TemplateString(t.Value, Scripting.FlowScriptVersion.Orig));
        }

        [return:MaybeNull]
        public static string GetTranslationOrNull(this SharedMultilanguageString shared, string language)
        {
            if(shared == null)
                return null;
            if(shared.Translations == null)
                return null;
            var translation = shared.Translations.FirstOrDefault(t => t.LanguageCode == language);

            // If the requested language is missing or has an empty value, the first translation
            // with a non-empty value is used. For example, [de:"", en:"Hi"] asked for "de" gives
            // "Hi". The result is null only when no translation has a value.
            if (translation == null || string.IsNullOrEmpty(translation.Value))
            {
                translation = shared.Translations.FirstOrDefault(t => !string.IsNullOrEmpty(t.Value));
            }

            return translation?.Value;
        }

        public static string GetDefaultValueOrNull(this SharedMultilanguageString multilanguageString)
        {
            if (multilanguageString == null)
                return null;

	        var translations = multilanguageString.Translations;
	        if (translations == null)
		        return null;

	        // Unlike GetTranslationOrNull, this takes the first entry even when its value is
	        // empty, so it can return an empty string.
	        var translation = translations.FirstOrDefault();

            return translation?.Value;
        }
    }
}
