/*
 * Caches web sessions and translation sets. Sessions are looked up by key with language, user and
 * device, and saved with file persistence on unless the caller passes false.
 */
using System.Web;
using ElbeRix.Flow.Strings;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces
{
    public interface ICacheDataProvider
    {
        IWebSession GetSession( HttpContext context, string key, string language, string user, string deviceId );

        void SetSession( HttpContext context, IWebSession webSession, bool toFilePersistantStorage = true );

        void RemoveSession(string sessionKey);

        void SetTranslations( string key, Translations translations );

        Translations GetTranslations( string key );
    }
}
