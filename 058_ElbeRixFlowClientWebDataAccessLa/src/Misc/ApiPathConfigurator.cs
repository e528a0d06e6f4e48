/*
 * Returns the current request's application virtual path, or an empty string when the application
 * runs at the root "/".
 */
using System.Web;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Misc
{
    public static class ApiPathConfigurator
    {
      public static string GetPath()
        {
            return HttpContext.Current.Request.ApplicationPath.Length > 1
                ? HttpContext.Current.Request.ApplicationPath
                : string.Empty;
        }
    }
}
