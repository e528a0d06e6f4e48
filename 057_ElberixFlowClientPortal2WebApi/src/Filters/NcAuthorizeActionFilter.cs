/*
 * Lets a request through only when all five identity headers are present and the session they
 * identify is in the session cache and marked as admin. Otherwise it sets a ForbidResult, which
 * stops the action from running.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Services.Authentication;
using Elberix.Flow.Client.Portal2.Web.Api.Misc;

namespace Elberix.Flow.Client.Portal2.Web.Api.Filters
{
    public class NcAuthorizeActionFilter : IAuthorizationFilter
    {
        private readonly IHeaders headers;
        private readonly IHeadersReader headersReader;
        private readonly ISessionCache sessionCache;

        public NcAuthorizeActionFilter(IHeaders headers, IHeadersReader headersReader, ISessionCache sessionCache)
        {
            this.headers = headers ?? throw new ArgumentNullException(nameof(headers));
            this.headersReader = headersReader ?? throw new ArgumentNullException(nameof(headersReader));
            this.sessionCache = sessionCache ?? throw new ArgumentNullException(nameof(sessionCache));
        }

        /// <summary>
        /// Leaving context.Result null lets the pipeline continue, while assigning any result
        /// short-circuits it. Guid.Parse throws FormatException for a malformed key header instead
        /// of forbidding.
        /// </summary>
        public void OnAuthorization(AuthorizationFilterContext context)
        {
            //Check if the SittingKey, SessionKey, User, Language, DeviceId is supplied
            if (!headersReader.ContainsKey(context.HttpContext.Request.Headers, headers.SittingKey) ||
                !headersReader.ContainsKey(context.HttpContext.Request.Headers, headers.SessionKey) ||
                !headersReader.ContainsKey(context.HttpContext.Request.Headers, headers.User) ||
                !headersReader.ContainsKey(context.HttpContext.Request.Headers, headers.Language) ||
                !headersReader.ContainsKey(context.HttpContext.Request.Headers, headers.DeviceId))
            {
                // A missing header yields a 403 Forbid here, whereas BaseController throws
                // NcUnauthorizedException for the same case.
                context.Result = new ForbidResult();
                return;
            }

            //Context from headers
            ISessionContext sessionContext = new SessionContext(
                Guid.Parse(headersReader.GetValue(context.HttpContext.Request.Headers, headers.SittingKey)),
                Guid.Parse(headersReader.GetValue(context.HttpContext.Request.Headers, headers.SessionKey)),
                headersReader.GetValue(context.HttpContext.Request.Headers, headers.User),
                headersReader.GetValue(context.HttpContext.Request.Headers, headers.Language),
                headersReader.GetValue(context.HttpContext.Request.Headers, headers.DeviceId));


            //Find the session associated with the user
            var session = sessionCache.Get(sessionContext);

            //If the session is not found or the session is not an admin session, then forbid
            if (session == null || !session.IsAdmin)
            {
                // A session missing from the cache and a non-admin session end in the same 403, so
                // callers cannot tell the cases apart.
                context.Result = new ForbidResult();
            }

            return;
        }
    }
}
