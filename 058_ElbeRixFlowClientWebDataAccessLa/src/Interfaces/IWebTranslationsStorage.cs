/*
 * Reads one language's translation set, which TranslationStackService then caches.
 */
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces
{
    public interface IWebTranslationsStorage
    {
        Translations Read( string language );
    }
}
