/*
 * Base for web services that work on the caller's session. It reads the user, language, session
 * key, sitting key and device identifier from request headers on first use and caches them per
 * instance. Work loads the session for SessionKey from the cache provider through SessionService,
 * runs the caller's code on it while holding the lock for that key, and stores it back. Handlers
 * that change a session therefore go through Work rather than GetWebSession.
 */
using Microsoft.Extensions.Logging.Abstractions;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Errors;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Extensions;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.ErrorHandling.Enums;
using NServiceKit.ServiceInterface;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Api
{
    public class BaseService : Service
    {
        private string user;
        private string language;
        private string sittingKey;
        private string sessionKey;
        private string deviceId;
        private readonly SessionService sessionService;
        protected readonly ICacheDataProvider cacheDataProvider;

        public BaseService(ICacheDataProvider cacheDataProvider)
        {
            this.cacheDataProvider = cacheDataProvider ?? throw new ArgumentNullException(nameof(cacheDataProvider));
            sessionService = new SessionService();
        }

        public List<String> Roles => WebSession.CurrentSharedSession.AllUserRoles;

        public string User
        {
            // UnescapeDataString turns percent-escapes into characters, so a header value "a%20b"
            // becomes "a b"; it throws on null, so reading User without a User header throws.
            get { return user ?? (user = Uri.UnescapeDataString(Request.Headers["User"])); }
            set { user = value; }
        }

        public string Language
        {
            // A missing header leaves the field null, so the header is read again on each access
            // until a value arrives or the setter assigns one.
            get { return language ?? (language = Request.Headers["Language"]); }
            set { language = value; }
        }

        public string SessionKey
        {
            get { return sessionKey ?? (sessionKey = Request.Headers["SESSION_KEY"]); }
            set { sessionKey = value; }
        }

        public string SittingKey
        {
            get { return sittingKey ?? (sittingKey = Request.Headers["SITTING_KEY"]); }
            set { sittingKey = value; }
        }

        public string DeviceId
        {
            get { return deviceId ?? (deviceId = Request.Headers["DEVICE_ID"]); }
            set { deviceId = value; }
        }

        protected void Work(HttpContext context, Action<IWebSession> action, bool saveSession = true)
        {
            // Wraps the action as a function returning a dummy 0, so both overloads share the same
            // lock and write-back.
            Work(context, session =>
            {
                action(session);
                return 0;
            }, saveSession);
        }

        protected T Work<T>(HttpContext context, Func<IWebSession, T> func, bool saveSession = true)
        {
            // The lock spans load, work and SetSession, so another call holding the same lock
            // object cannot write the session in between.
            lock (sessionService.GetSessionLock(SessionKey))
            {
                var session = sessionService.GetSession(context, cacheDataProvider, SessionKey, SittingKey, Language, User, DeviceId);

                if (session != null)
                {
                    var funcResult = func(session);

                    // A Task result is awaited inside the lock, so asynchronous work finishes
                    // before the session is stored; the Task itself is still returned.
                    if (funcResult is Task task)
                    {
                        task.GetAwaiter().GetResult();
                    }

                    cacheDataProvider.SetSession(context, session, saveSession);

                    return funcResult;
                }
                else
                {
                    // With no session, nothing is stored and the function is called with null.
                    return func(null);
                }
            }
        }

        protected IWebSession GetWebSession(HttpContext context)
        {
            return sessionService.GetSession(context, cacheDataProvider, SessionKey, SittingKey, Language, User, DeviceId);
        }

        [Obsolete]
        public IWebSession WebSession
        {
            get
            {
                return sessionService.GetSession(GetCurrentContext(), cacheDataProvider, SessionKey, SittingKey, Language, User, DeviceId);
            }
        }

        protected HttpContext GetCurrentContext()
        {
            return HttpContext.Current;
        }
    }
}
