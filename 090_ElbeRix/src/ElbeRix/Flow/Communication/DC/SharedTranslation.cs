/*
 * Holds one text value with its language code. The two-argument constructor takes the language
 * first and the value second.
 */
namespace ElbeRix.Flow.Communication.DC
{
    public class SharedTranslation
    {
        public string LanguageCode { get; set; }
        public string Value { get; set; }

        public SharedTranslation ()
        {
        }

        public SharedTranslation (string lang, string value)
        {
            LanguageCode = lang;
            Value = value;
        }
    }
}
