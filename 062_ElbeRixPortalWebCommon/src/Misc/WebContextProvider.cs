/*
 * Maps a virtual path to a physical path through the given request's server utility, after
 * validating both inputs.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using System;
using System.Web;

namespace ElbeRix.Portal.Web.Misc
{
    public class WebContextProvider : IWebContextProvider
    {
        public string MapServerPath(HttpContext context, string path)
        {
            // Empty counts as missing here, and path is checked before context.
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException("path");
            }

            if (context == null)
            {
                throw new InvalidOperationException("Missing HTTP context in current scope");
            }

            return context.Server.MapPath(path);
        }
    }
}
