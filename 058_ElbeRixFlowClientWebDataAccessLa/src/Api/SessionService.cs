using System;
using System.Collections.Concurrent;
using System.Web;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Api
{
    /// <summary>
    /// Hands out the web session for a request, under one lock per session key.
    /// </summary>
    public class SessionService
    {
        /// <summary>
        /// Shared by all instances, so every request with the same session key locks the same
        /// object; entries are never removed.
        /// </summary>
        private readonly static ConcurrentDictionary<string, object> Locks = new ConcurrentDictionary<string, object>();
        private IWebSession currentWebSession;
        
        public object GetSessionLock(string sessionKey)
        {
            // GetOrAdd may build a spare object under a race, but all callers get back the one
            // that was stored.
            return Locks.GetOrAdd(sessionKey, s => new object());
        }

        public IWebSession GetSession(HttpContext context, ICacheDataProvider cacheDataProvider, string sessionKey, string sittingKey, string language, string user, string deviceId)
        {
            lock (GetSessionLock(sessionKey))
            {
                // Only the first call on this instance loads from the cache; later calls reuse it
                // whatever keys they pass.
                if (this.currentWebSession == null)
                {
                    this.currentWebSession = cacheDataProvider.GetSession(context, sittingKey, language, user, deviceId);
                }

                // Sometimes NS 4.0.30 automatically loads previously authorized user's session.
                // In this case, we need to prevent NS 4.0.30 from using wrong session.
                // WARNING: We cannot just create a new session here because browser can continue
                // to communicate with the previously authorized session (using the same cookies).
                if (this.currentWebSession?.CurrentSharedSession != null &&
                    !string.Equals(this.currentWebSession.CurrentSharedSession.Login, user, StringComparison.OrdinalIgnoreCase))
                {
                    // A session whose login differs from the signed-in user, ignoring case, is
                    // rejected instead of being returned.
                    throw new SessionException(SessionExceptionLevel.InvalidSitting, "Incorrect user");
                }

                return this.currentWebSession;
            }
        }
    }
}
