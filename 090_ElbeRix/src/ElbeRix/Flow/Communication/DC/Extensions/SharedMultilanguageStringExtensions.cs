/*
 * Encodes a multilanguage string as one semicolon-separated text and decodes it back, and picks
 * the translation for a language with fallbacks. The encoded form lists alternating language codes
 * and values. A ';' inside a code or a value is stored as '☀' so that it does not split the text.
 * Every public lookup delegates to one private method, which differs only in its default and in
 * whether the first translation may stand in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    public static class SharedMultilanguageStringExtensions
    {
        /// <summary>
        /// Example: translations en "Hi; you" and de "Hallo" encode as "en;Hi☀ you;de;Hallo". Null
        /// or empty codes and values encode as nothing between the separators.
        /// </summary>
        public static string ToSimpleString(this SharedMultilanguageString sharedString)
        {
            var ls = new List<string>();
            foreach (var translation in sharedString.Translations)
            {
                string lsLanguage = string.IsNullOrEmpty(translation.LanguageCode) ? string.Empty : translation.LanguageCode.Replace(';', '☀');
                string value = string.IsNullOrEmpty(translation.Value) ? string.Empty : translation.Value.Replace(';', '☀');

                ls.Add(lsLanguage + ";" + value);
            }
            return string.Join(";", ls);
        }

        /// <summary>
        /// Reads the pieces in pairs and turns every '☀' back into ';'. An odd final piece becomes
        /// a language with an empty value.
        /// </summary>
        public static SharedMultilanguageString FromSimpleString(this string simpleString)
        {
            var sharedString = new SharedMultilanguageString();

            var ls = simpleString.Split(';');
            for (int i = 0; i < ls.Length; i += 2)
            {
                string lsLanguage = ls[i].Replace('☀', ';');
                string value = (ls.Length > i + 1) ? ls[i + 1].Replace('☀', ';') : string.Empty;
                sharedString.Translations.Add(new SharedTranslation { LanguageCode = lsLanguage, Value = value });
            }

            return sharedString;
        }

        public static string LanguageOrDefaultValue(this SharedMultilanguageString languageString, string languageCode, string defaultValue)
        {
            return languageString.LanguageOrFirstOrDefault(languageCode, defaultValue, first: false);
        }

        public static string LanguageOrNullValue(this SharedMultilanguageString languageString, string languageCode)
        {
            return languageString.LanguageOrFirstOrDefault(languageCode, defaultValue: null, first: false);
        }

        public static string LanguageOrFirstOrDefaultValue(this SharedMultilanguageString languageString, string languageCode, string defaultValue)
        {
            return languageString.LanguageOrFirstOrDefault(languageCode, defaultValue, first: true);
        }

        public static string LanguageOrFirstOrEmptyValue(this SharedMultilanguageString languageString, string languageCode)
        {
            return languageString.LanguageOrFirstOrDefault(languageCode, string.Empty, first: true);
        }

        public static string LanguageOrEmptyValue(this SharedMultilanguageString languageString, string languageCode)
        {
            return languageString.LanguageOrFirstOrDefault(languageCode, string.Empty, first: false);
        }

        /// <summary>
        /// An exact, case-sensitive language match wins, even when its value is empty. Failing
        /// that, the first translation is used only when first is true and its value is non-empty.
        /// Every other case, including no translations at all, returns defaultValue.
        /// </summary>
        private static string LanguageOrFirstOrDefault(this SharedMultilanguageString languageString, string languageCode, string defaultValue, bool first)
        {
            if (languageString?.Translations == null || !languageString.Translations.Any())
                return defaultValue;

            var translation = languageString.Translations.FirstOrDefault(t => t.LanguageCode == languageCode);
            if (translation != null)
                return translation.Value;

            var firstTranslation = languageString.Translations.First();
            if(!first || string.IsNullOrEmpty(firstTranslation.Value))
                return defaultValue;
            return firstTranslation.Value;
        }

        /// <summary>
        /// Makes the translations match the given codes, comparing them case-insensitively. Missing
        /// codes are added with no value, and translations with unlisted codes are removed.
        /// Example: existing en and fr with codes EN and de leaves en and adds an empty de, then
        /// removes fr.
        /// </summary>
        public static void FilterAndExtendWithLanguages(this SharedMultilanguageString languageString, IEnumerable<string> languageCodes)
        {
            if (languageCodes == null)
                return;

            foreach (var languageCode in languageCodes)
            {
                var any = languageString.Translations.Any(x => x.LanguageCode.Equals(languageCode,
                    StringComparison.OrdinalIgnoreCase));
                if (!any)
                {
                    languageString.Translations.Add(new SharedTranslation() { LanguageCode = languageCode });
                }
            }

            languageString.Translations.RemoveAll(t =>
                !languageCodes.Contains(t.LanguageCode, StringComparer.OrdinalIgnoreCase));
        }
    }
}
