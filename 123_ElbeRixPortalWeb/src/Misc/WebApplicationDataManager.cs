/*
 * Resolves the App_Data folder once per instance and creates it on demand; construct it during a
 * request, since the path comes from HttpContext.Current.
 */
using ElbeRix.Portal.Misc;
using System.IO;
using System.Web;

namespace ElbeRix.Portal.Web.Misc
{
    public class WebApplicationDataManager : IApplicationDataManager
    {
        public void CreateApplicationDataFolder()
        {
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }
        }

        private readonly string _path = HttpContext.Current.Server.MapPath("~/App_Data/");

        public string GetApplicationDataFolderAbsolutePath()
        {
            return _path;
        }
    }
}
