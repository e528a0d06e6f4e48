// Stand-in for NServiceKit (not served here): the handler factory an ASP.NET application's web.config names;
// every request it is given goes to the application's host (the AppHostBase that Init started).
using System.Web;

namespace NServiceKit.WebHost.Endpoints
{
    public class NServiceKitHttpHandlerFactory : IHttpHandlerFactory
    {
        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated) => AppHostBase.Instance;

        public void ReleaseHandler(IHttpHandler handler)
        {
        }
    }
}
