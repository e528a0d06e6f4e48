/*
 * Saves web sessions and reads them back by key, language, user and device, matching the cache's
 * GetSession parameters.
 */
using System.Web;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces
{
    public interface IWebSessionPersistentStorage
    {
        void Save(HttpContext context, IWebSession webSession);
        IWebSession Read(HttpContext context, string key, string language, string user, string deviceId);
    }
}
