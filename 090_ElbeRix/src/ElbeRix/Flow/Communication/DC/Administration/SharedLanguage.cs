/*
 * Pairs a language code with its name; English() builds a new instance on each call with code en
 * and name English, so changing one result leaves the others alone.
 */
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

        [SharedFriendlyName("Language")]
        public string Code { get; set; }

        public string Name { get; set; }

        public static SharedLanguage English()
        {
            return new SharedLanguage("en","English");
        }
    }
}
