/*
 * Writes a web session's state into per-user storage made by PersistentStorageFactory, and
 * rebuilds a session from it. Save lets the session write its own state into the storage of its
 * shared session's login. Read opens the given user's storage and reads the runtime state with
 * that user's flow client context. It returns a WebSession only for the sitting that was asked
 * for.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using ElbeRix.Flow.Client.Runtime.Persistence;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Storage;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.Diagnostic.Log;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    /// <summary>
    /// Saves a web session's client state in the user's folder under persistentStorageVirtualPath
    /// and reads it back for the sitting it was saved for.
    /// </summary>
    public class WebSessionPersistentStorage : IWebSessionPersistentStorage
    {
        private readonly IWebContextProvider webContextProvider;
        private readonly IConfigurationManager configurationManager;
        private readonly INcLogger logger;
        private readonly IFlowClientProvider flowClientProvider;

        public WebSessionPersistentStorage(IWebContextProvider webContextProvider, IConfigurationManager configurationManager, INcLogger logger, IFlowClientProvider flowClientProvider)
        {
            this.webContextProvider = webContextProvider;
            this.configurationManager = configurationManager;
            this.logger = logger;
            this.flowClientProvider = flowClientProvider;
        }

        public void Save(HttpContext context, IWebSession webSession)
        {
            webSession.SaveState(PersistentStorageFactory.Create(context, webSession.CurrentSharedSession.Login, webContextProvider, configurationManager, logger));
        }

        public IWebSession Read(HttpContext context, string key, string language, string user, string deviceId)
        {
            // Without a user there is no storage folder to open, so there is no session.
            if (string.IsNullOrEmpty(user))
            {
                return null;
            }
            var storage = PersistentStorageFactory.Create(context, user, webContextProvider, configurationManager, logger);
            var clientContext = flowClientProvider.GetFlowClient(context, language, deviceId, user).ClientContext;
            // Runs the asynchronous read on the thread pool and blocks for it, so its
            // continuations don't wait on the calling request's synchronization context.
            var state = Task.Run(() => RuntimeClientState.ReadSession(storage, clientContext).AsTask()).GetAwaiter().GetResult();
            // A stored state from another sitting is ignored: key "A1" matches a saved sitting key
            // "a1", and any other key gives null.
            return state.HasRuntimeSession && string.Equals(state.RuntimeSession.FlowSession.SittingKey.ToString(), key, StringComparison.OrdinalIgnoreCase)
                ? new WebSession(state.RuntimeSession)
                : null;
        }
    }
}
