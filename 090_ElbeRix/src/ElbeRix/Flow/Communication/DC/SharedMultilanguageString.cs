/*
 * Represents text in several languages as a list of translations, each pairing a language code
 * with a value. Every constructor leaves Translations non-null: empty, with one entry, or with one
 * entry per dictionary pair.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedMultilanguageString
    {
        public SharedMultilanguageString()
        {
            Translations = new List<SharedTranslation>();
        }

        public SharedMultilanguageString(string languageCode, string text)
        {
            Translations = new List<SharedTranslation>();
            Translations.Add(new SharedTranslation() { LanguageCode = languageCode, Value = text });
        }

        /// <summary>
        /// Turns each dictionary pair into a translation in the dictionary's enumeration order. An
        /// empty dictionary gives an empty list, and a null dictionary makes Select throw.
        /// </summary>
        public SharedMultilanguageString(IReadOnlyDictionary<string, string> dictionary)
        {
            Translations = dictionary.Select(pair => new SharedTranslation(pair.Key, pair.Value)).ToList();
        }

        public List<SharedTranslation> Translations { get; set; }
    }
}
