/*
 * Keeps the client's current state in memory and saves it to persistent storage whenever it
 * changes. Create loads the saved state, and each Put method replaces the whole state and then
 * saves it.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Runtime.Persistence;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl
{
    public class ApplicationStateContainer : IApplicationStateReader, IApplicationStateWriter
    {
        private readonly FlowClientContext _clientContext;
        private readonly IPersistentStorage _persistentStorage;
        private readonly IClientSecureStorage _secureStorage;
        /// <summary>
        /// Only the Put methods replace this field, and each replacement is a new object built from
        /// scratch. Earlier values are therefore never carried over.
        /// </summary>
        private RuntimeClientState _state;

        /// <summary>
        /// Tries to read the saved state. If the logger's TryAsync yields no value because the read
        /// failed, the container falls back to an empty state instead of failing startup.
        /// </summary>
        public static async Task<ApplicationStateContainer> Create(
            FlowClientContext clientContext,
            IPersistentStorage persistentStorage,
            IClientSecureStorage secureStorage,
            IExceptionCaughtLogger logger)
        
            => (await logger.TryAsync(async () =>
                        new ApplicationStateContainer(
                            await SecureRuntimeClientState.Read(persistentStorage, clientContext, secureStorage),
                            clientContext,
                            persistentStorage,
                            secureStorage)))
                    .Otherwise(() => CreateNew(clientContext, persistentStorage, secureStorage));

        private static ApplicationStateContainer CreateNew(
            FlowClientContext clientContext,
            IPersistentStorage persistentStorage,
            IClientSecureStorage secureStorage)
        
            => new ApplicationStateContainer(
                RuntimeClientState.Empty,
                clientContext,
                persistentStorage,
                secureStorage);
        
        private ApplicationStateContainer(
            RuntimeClientState state,
            FlowClientContext clientContext,
            IPersistentStorage persistentStorage,
            IClientSecureStorage secureStorage)
        {
            _clientContext = clientContext;
            _persistentStorage = persistentStorage;
            _secureStorage = secureStorage;
            _state = state;
        }
        
        /// <summary>
        /// The session takes priority over the contact. A state with both a session and a contact
        /// goes to whenLoggedIn, a state with only a contact goes to whenConnected, and
        /// whenUnconnected is used only when neither is present.
        /// </summary>
        public T Match<T>(Func<T> whenUnconnected, Func<FlowServerContact, T> whenConnected, Func<RuntimeSession, T> whenLoggedIn) 
            => _state.HasRuntimeSession ? whenLoggedIn(_state.RuntimeSession) :
            _state.HasServerContact ? whenConnected(_state.ServerContact) :
            whenUnconnected();

        public async ValueTask PutNothing()
        {
            // ReSharper disable once UseObjectOrCollectionInitializer
            _state = new SecureRuntimeClientState(
                Actually.No<FlowClient>(), 
                Actually.No<FlowServerContact>(), 
                Actually.No<IFlowSession>(), 
                Actually.No<RuntimeSession>(), 
                _secureStorage);
            
            // The empty state is also saved, so the cleared state is what the next Create finds.
            await _state.Save(_persistentStorage, _clientContext);
        }

        /// <summary>
        /// Storing a contact always discards any session. The client is taken from the contact
        /// itself, so the two stay consistent.
        /// </summary>
        public async ValueTask PutServerContact(FlowServerContact contact)
        {
            // ReSharper disable once UseObjectOrCollectionInitializer
            _state = new SecureRuntimeClientState(
                contact.FlowClient.ToSome(), 
                contact.ToSome(), 
                Actually.No<IFlowSession>(),
                Actually.No<RuntimeSession>(),
                _secureStorage);
            
            await _state.Save(_persistentStorage, _clientContext);
        }

        /// <summary>
        /// All four parts are taken from the session's own graph. ToMaybe is used instead of
        /// ToSome, so a missing client or contact becomes an absent value.
        /// </summary>
        public async ValueTask PutSession(RuntimeSession runtimeSession)
        {
            // ReSharper disable once UseObjectOrCollectionInitializer
            _state = new SecureRuntimeClientState(
                runtimeSession.FlowSession.FlowClient.ToMaybe(), 
                runtimeSession.FlowSession.FlowServerContact.ToMaybe(), 
                runtimeSession.FlowSession.ToMaybe(),
                runtimeSession.ToMaybe(), 
                _secureStorage);

            await _state.Save(_persistentStorage, _clientContext);
        }
    }
}
