/*
 * Request filter that resolves the caller's session from request headers and rejects read-only
 * sessions with status 403, closing the response; every other access level passes untouched.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Communication.DC;
using NServiceKit.Common.Web;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;
using System;
using System.Web;
using System.Web.Mvc;

namespace ElbeRix.Portal.Web.Helpers
{
    public class NcAuthorizeAttribute : RequestFilterAttribute
    {
        public override void Execute(IHttpRequest req, IHttpResponse res, object requestDto)
        {
            var sessionService = new SessionService();
            var cacheDataService = DependencyResolver.Current.GetService<ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces.ICacheDataProvider>();
            // User and device id headers are percent-decoded; the session, sitting and language
            // headers are passed as sent.
            var user = Uri.UnescapeDataString(req.Headers["User"]);
            var deviceId = Uri.UnescapeDataString(req.Headers["DEVICE_ID"]);
            var accessLevel = sessionService.GetSession(HttpContext.Current, cacheDataService, req.Headers["SESSION_KEY"], req.Headers["SITTING_KEY"], req.Headers["Language"], user, deviceId).AccessLevel;

            if (accessLevel == SharedAccessLevel.ReadOnly)
            {
                res.StatusCode = 403;
                res.Close();
            }
        }
    }
}
