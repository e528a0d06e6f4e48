/*
 * Converts a multilanguage string to and from a flat semicolon-separated text that alternates
 * language code and value. It reads one language's value through several fallback policies and
 * reshapes the translation list to a requested set of languages. Every read accessor delegates to
 * one private method and differs only in the default returned and in whether the first translation
 * may stand in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.Extensions;

namespace ElbeRix.Flow.Communication.DC.Extensions
{
    public static class SharedMultilanguageStringExtensions
    {
        public static string ToSimpleString(this SharedMultilanguageString sharedString)
        {
            var resultList = new List<string>();
            foreach (SharedTranslation translation in sharedString.Translations)
            {
                // Semicolons inside a code or value are swapped for a replacement character so
                // they cannot split fields. A null or empty code or value becomes empty. Example:
                // code "en" with value "a;b" gives the pair "en" and "a" plus the replacement
                // character plus "b".
                string escapedKey = string.IsNullOrEmpty (translation.LanguageCode) ? string.Empty : translation.LanguageCode.Replace(';', '☀');
                string escapedValue = string.IsNullOrEmpty (translation.Value) ? string.Empty : translation.Value.Replace(';', '☀');
                resultList.Add(string.Format("{0};{1}", escapedKey, escapedValue));
            }

            return StringAssistant.Join(";", resultList);
        }

        public static SharedMultilanguageString FromSimpleString(string simpleString)
        {
            var returnValue = new SharedMultilanguageString();
            string[] keyValuePairs = simpleString.Split(new char[] { ';' });
            // Pairs are read two at a time: the even index is the code and the next index is the
            // value. An odd field count leaves the last code with an empty value, so "en;Hi;de"
            // yields en=Hi and de="".
            for (int i = 0; i < keyValuePairs.Length; i += 2)
            {
                string unescapedLanguageCode = keyValuePairs[i].Replace('☀', ';');
                string unescapedValue = (keyValuePairs.Length > (i + 1)) ? keyValuePairs[i + 1].Replace('☀', ';') : string.Empty;
                returnValue.Translations.Add(new SharedTranslation { LanguageCode = unescapedLanguageCode, Value = unescapedValue });
            }

            return returnValue;
        }

        public static string LanguageOrDefaultValue(this SharedMultilanguageString languageString, string languageCode, string defaultValue)
        {
            return LanguageOrFirstOrDefault(languageString, languageCode, defaultValue, false);
        }

        public static string LanguageOrNullValue(this SharedMultilanguageString languageString, string languageCode)
        {
            return LanguageOrFirstOrDefault(languageString, languageCode, null, false);
        }


        public static string LanguageOrFirstOrDefaultValue(this SharedMultilanguageString languageString, string languageCode, string defaultValue)
        {
            return LanguageOrFirstOrDefault(languageString, languageCode, defaultValue, true);
        }

        public static string LanguageOrFirstOrEmptyValue(this SharedMultilanguageString languageString, string languageCode)
        {
            return LanguageOrFirstOrDefault(languageString, languageCode, string.Empty, true);
        }

        public static string LanguageOrEmptyValue(this SharedMultilanguageString languageString, string languageCode)
        {
            return LanguageOrFirstOrDefault(languageString, languageCode, string.Empty, false);
        }

        private static string LanguageOrFirstOrDefault(this SharedMultilanguageString languageString, string languageCode, string defaultValue, bool first)
        {
            // A null string, a missing list or an empty list all return the caller's default.
            if (languageString == null || languageString.Translations == null || !languageString.Translations.Any())
                return defaultValue;

            // The code match is exact and case-sensitive. A match returns its value even when that
            // value is null or empty.
            var stringData = languageString.Translations
                                           .FirstOrDefault(t => t.LanguageCode == languageCode);
            if (stringData != null)
                return stringData.Value;
            var itemOrdered = languageString.Translations.First();
            // The fallback to the first translation happens only when first is set and that
            // translation has a non-empty value. Example: with en=Hi and de=Hallo, asking for fr
            // returns Hi if first is true, otherwise the default.
            return first && !string.IsNullOrEmpty(itemOrdered.Value) ? itemOrdered.Value : defaultValue;
        }

        public static void FilterAndExtendWithLanguages(this SharedMultilanguageString languageString, IEnumerable<string> languageCodes)
        {
            if (languageCodes == null) return;
            
            // Each requested code not yet present (compared case-insensitively) is added as a
            // translation without a value.
            foreach (string languageCode in languageCodes)
            {
                if (!languageString.Translations.Any(x => x.LanguageCode.Equals(languageCode, StringComparison.OrdinalIgnoreCase)))
                    languageString.Translations.Add(new SharedTranslation
                    {
                    	LanguageCode = languageCode
                    });
            }
            
            // After adding, any translation whose code is outside the requested list is dropped,
            // so the list ends up covering exactly those codes. A null list returns early and
            // changes nothing.
            languageString.Translations.RemoveAll(t => !languageCodes.Contains(t.LanguageCode, StringComparer.OrdinalIgnoreCase));
        }
    }
}
