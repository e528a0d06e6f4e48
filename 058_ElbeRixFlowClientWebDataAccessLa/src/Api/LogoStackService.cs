/*
 * Fetches the shared logo from the session's branding session, copies the streamed content into
 * memory and returns it Base64-encoded with a fixed image/png content type.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Api
{
    public class LogoStackService : BaseService
    {
        public LogoStackService(ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
        {
        }

        public WebSharedLogo Get(SharedLogoRequest request)
        {
            // Captured on the request thread because the Work call below runs on a thread-pool
            // thread.
            var context = GetCurrentContext();
            byte[] bytes = null;
            Task<bool> result = Task.Run(() => Work(context, session => session.BrandingPortableSession.GetLogoContent(remoteApiStream =>
                                                                       {
                                                                           using (MemoryStream ms = new MemoryStream())
                                                                           {
                                                                               remoteApiStream.CopyTo(ms);
                                                                               // bytes is set only inside this callback; if it
                                                                               // never runs, bytes stays null and Data becomes an
                                                                               // empty string.
                                                                               bytes = ms.ToArray();
                                                                           }
                                                                       }), true));
            // Blocks until the task ends so bytes is ready and rethrows a failure unwrapped; the
            // bool result itself is ignored.
            result.GetAwaiter().GetResult();

            return new WebSharedLogo {Data = bytes != null ? Convert.ToBase64String(bytes) : "", ContentType = "image/png"};
        }
    }
}
