using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    /// <summary>
    /// The client's texts in a language, from the Flow strings.
    /// </summary>
    public class WebTranslationsStorage : IWebTranslationsStorage
    {
        public Translations Read(string language)
        {
            return new Translations(language);
        }
    }
}
