/*
 * Caches web sessions and translations in static dictionaries, so every instance sees the same
 * data. GetSession looks in memory first; when CommonWebConfiguration enables persistent storage
 * it falls back to the injected storage and caches what it finds. SetSession stores in memory and
 * optionally on disk, while RemoveSession clears memory only.
 */
using System;
using System.Collections.Concurrent;
using System.Web;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Misc;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    /// <summary>
    /// Keeps the web sessions in memory (shared by every instance, as one is made per request) under
    /// their sitting key. With persistent storage enabled
    /// (setting persistentStorageEnabled) a saved session is also written to disk, and a session not
    /// in memory is read back from there.
    /// </summary>
    public class WebCacheDataProvider : ICacheDataProvider
    {
        /// <summary>
        /// Keys compare ignoring case, so a lookup with "ABC" finds a session stored as "abc";
        /// translation keys compare exactly.
        /// </summary>
        private static readonly ConcurrentDictionary<string, IWebSession> sessions = new ConcurrentDictionary<string, IWebSession>(StringComparer.OrdinalIgnoreCase);
        private static readonly ConcurrentDictionary<string, Translations> translations = new ConcurrentDictionary<string, Translations>();
        private readonly IWebSessionPersistentStorage persistentStorage;

        public WebCacheDataProvider(IWebSessionPersistentStorage persistentStorage)
        {
            this.persistentStorage = persistentStorage ?? throw new ArgumentNullException(nameof(persistentStorage));
        }

        public IWebSession GetSession(HttpContext context, string key, string language, string user, string deviceId)
        {
            if (string.IsNullOrEmpty(key))
            {
                return null;
            }
            if (sessions.TryGetValue(key, out var session))
            {
                return session;
            }
            // A session that is found neither in memory nor on disk, or any miss while persistence
            // is off, gives null.
            session = CommonWebConfiguration.PersistentStorageEnabled ? persistentStorage.Read(context, key, language, user, deviceId) : null;
            // GetOrAdd keeps whichever session another request stored first, so concurrent reads
            // of one key return the same object.
            return session == null ? null : sessions.GetOrAdd(key, session);
        }

        public void SetSession(HttpContext context, IWebSession webSession, bool toFilePersistantStorage = true)
        {
            // Keyed by the text of the sitting key, which later GetSession calls pass as key; an
            // existing entry is replaced.
            sessions[webSession.FlowSittingKey.ToString()] = webSession;
            if (toFilePersistantStorage && CommonWebConfiguration.PersistentStorageEnabled)
            {
                persistentStorage.Save(context, webSession);
            }
        }

        public void RemoveSession(string sessionKey)
        {
            // Removing an absent key does nothing; a copy on disk stays and can be read back by a
            // later GetSession.
            sessions.TryRemove(sessionKey, out _);
        }

        public void SetTranslations(string key, Translations translations)
        {
            WebCacheDataProvider.translations[key] = translations;
        }

        public Translations GetTranslations(string key)
        {
            return translations.TryGetValue(key, out var result) ? result : null;
        }
    }
}
