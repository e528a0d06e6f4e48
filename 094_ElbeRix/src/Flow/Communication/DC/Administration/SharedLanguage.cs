/*
 * Pairs a language code with its name; only Code carries a FriendlyName label, and both stay null
 * when unset.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedLanguage
    {
        public SharedLanguage() { }

        public SharedLanguage(string code, string name)
        {
            Code = code;
            Name = name;
        }

        [FriendlyName("Language")]
        public string Code { get; set; }

        public string Name { get; set; }
    }
}
