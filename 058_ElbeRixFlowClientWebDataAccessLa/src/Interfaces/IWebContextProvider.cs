/*
 * Resolves a path to a server path for a request context.
 */
using System.Web;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces
{
    public interface IWebContextProvider
    {
        string MapServerPath(HttpContext context, string path);
    }
}
