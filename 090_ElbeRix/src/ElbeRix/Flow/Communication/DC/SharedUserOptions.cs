/*
 * Holds a user's options, which here are only a language code string.
 */
namespace ElbeRix.Flow.Communication.DC
{
    public class SharedUserOptions
    {
        public string LanguageCode { get; set; }
    }
}
