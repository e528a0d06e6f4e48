/*
 * Accepts exactly two letters: "de" passes; "d1", "deu" and null fail.
 */
using System.Linq;

namespace ElbeRix.Framework.Localization
{
    public class LanguageCodeFormatValidator
    {
        public bool IsValid(string languageCode)
            => languageCode != null && languageCode.Length == 2 && languageCode.ToCharArray().All(char.IsLetter);
    }
}
