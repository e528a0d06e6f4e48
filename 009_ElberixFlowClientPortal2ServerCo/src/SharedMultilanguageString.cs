/*
 * Holds one text in several languages as a list of SharedTranslation entries, created empty, from
 * a single language code and text, or from a dictionary.
 */
using System.Collections.Generic;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.Server.Communication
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
            Translations.Add(new SharedTranslation
            {
                LanguageCode = languageCode,
                Value = text
            });
        }

        public SharedMultilanguageString(IReadOnlyDictionary<string, string> dictionary)
        {
            // Each pair becomes one translation keyed by its language code, so
            // {"en":"Yes","de":"Ja"} gives two entries, and an empty dictionary gives an empty
            // list.
            Translations = dictionary
                .Select(pair => new SharedTranslation(pair.Key, pair.Value))
                .ToList();
        }

        public List<SharedTranslation> Translations { get; set; }
    }
}
