/*
 * Holds one text as a list of translations, each pairing a language code with a value.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC {
    public class SharedMultilanguageString {
        public SharedMultilanguageString() {
            this.Translations = new List<SharedTranslation>();
        }
        /// <summary>
        /// Seeds the list with exactly one translation. The parameterless form leaves the list
        /// empty but non-null.
        /// </summary>
        public SharedMultilanguageString(string languageCode, string text) {
            this.Translations = new List<SharedTranslation>();
            this.Translations.Add(new SharedTranslation
            {
                LanguageCode = languageCode,
                Value = text
            });
        }

        public List<SharedTranslation> Translations { get; set; }
    }
}
