/*
 * Exposes a flow session's administration operations as asynchronous calls to a remote admin
 * server. These cover user profiles and roles, role trees, connectors, custom properties,
 * directory sync settings, devices, help requests, OpenID settings and user lockouts. The
 * constructor builds a remote server proxy from the session's flow client and wraps it in an
 * exception-handling bus. Each operation method then follows one pattern:
 * RootTimeMeasurement.MeasureAsync times a delegate that asks the bus to invoke a single server
 * method, passing the session's sitting key along with the caller's arguments. BypassServer
 * replaces the proxy and bus, and later operations go to the supplied server.
 */
using ElbeRix.Flow.Client.Admin.Remote;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Framework.Diagnostic;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Admin
{
    /// <summary>
    /// Each instance is bound to one IFlowSession for its whole life. Only the server reference and
    /// the bus wrapped around it can change, and only BypassServer changes them.
    /// </summary>
    public class BasicAdminSession : IBasicAdminSession
    {
        /// <summary>
        /// The session must already expose a FlowClient and Translations, because both are read
        /// here. CreateRemoteChannel is called once per instance, so every call made by this
        /// instance goes through that one channel and the client's serializer.
        /// </summary>
        public BasicAdminSession(IFlowSession flowSession, ExceptionHandlerServerBusState exceptionHandlerServerServerBusState)
        {
            // This must be assigned before the next two lines, which reach the flow client and the
            // translations through this field rather than through the parameter.
            this.flowSession = flowSession;

            this.basicAdminServer = new RemoteBasicAdminServer(this.flowSession.FlowClient.CreateRemoteChannel(), this.flowSession.FlowClient.Serializer);
            // Nothing else in this class calls the proxy directly, so every operation gets the
            // exception handling configured by the translations and the given state.
            this.serverBus = new ExceptionHandlerBus<IBasicAdminServer<Guid>>(this.basicAdminServer, flowSession.Translations, exceptionHandlerServerServerBusState);
        }

        /// <summary>
        /// The id is forwarded to the server's GetUserProfileOrNullWithId. The sitting key is read
        /// inside the lambda, so the call sends the session's key as it is when the bus runs the
        /// call, not as it was when this method was entered.
        /// </summary>
        public Task<IEnumerable<SharedUserProfile>> GetUserProfilesWithId(string id)
        {
            // MeasureAsync supplies the measurement m, and m is handed to TryCallAsync so the
            // server call is recorded under this root measurement. The same wrapping is repeated
            // in the methods below.
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetUserProfileOrNullWithId(this.flowSession.SittingKey, id), m));
        }

        public Task<IEnumerable<SharedUserProfile>> GetUserProfiles()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetUserProfiles(this.flowSession.SittingKey), m));
        }

        public Task<IEnumerable<SharedUserProfileWithRoles>> GetUserProfilesWithRoles()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetUserProfilesWithRoles(this.flowSession.SittingKey), m));
        }

        public Task<IEnumerable<SharedFlowServerObjectScheduleConfiguration>> GetScheduleConfigurations()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetScheduleConfigurations(this.flowSession.SittingKey), m));
        }

        /// <summary>
        /// The nullable bool result comes straight from the bus call, as it does for the other
        /// save, delete and set operations here.
        /// </summary>
        public Task<bool?> SaveUserProfile(SharedUserProfile profile)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SaveUserProfile(this.flowSession.SittingKey, profile), m));
        }

        public Task<IEnumerable<SharedRoleTree>> GetRoleTrees()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetRoleTrees(this.flowSession.SittingKey), m));
        }

        /// <summary>
        /// Unlike most calls in this class, this server method takes the sync source before the
        /// sitting key. Keep the argument order matching the server signature when editing.
        /// </summary>
        public Task<IEnumerable<SharedActiveDirectoryGroups>> GetActiveDirectoryGroups(SharedSyncSource sharedSyncSource)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetActiveDirectoryGroups(sharedSyncSource, this.flowSession.SittingKey), new TimeMeasurement()));
        }

        public Task<SharedAdminContentDisplaySettings> GetAdminContentDisplaySettings()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
               this.serverBus.TryCallAsync(async (s, measure) => await s.GetAdminContentDisplaySettingsGroups(this.flowSession.SittingKey), m));
        }

        public Task<bool?> SaveRoleTree(SharedRoleTree tree)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SaveRoleTree(this.flowSession.SittingKey, tree), m));
        }

        public Task<bool?> DeleteConnectorConfiguration(SharedConnectorConfiguration sharedConnectorConfiguration)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.DeleteConnectorConfiguration(this.flowSession.SittingKey, sharedConnectorConfiguration), m));
        }

        /// <summary>
        /// The server's result is discarded, so the method is declared async and awaits the
        /// measured call. The returned Task therefore completes only after the bus call finishes,
        /// and any exception that escapes MeasureAsync surfaces on that Task.
        /// </summary>
        public async Task UnregisterConnectorService(SharedConnectorConfiguration sharedConnectorConfiguration)
        {
            await RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.UnregisterConnectorService(this.flowSession.SittingKey, sharedConnectorConfiguration), m));
        }

        public Task<bool?> DeleteUserProfile(SharedUserProfile sharedUserProfile)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.DeleteUserProfile(this.flowSession.SittingKey, sharedUserProfile), m));
        }

        public Task<IEnumerable<SharedRoleTree>> GetEnvironmentRoleTrees()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetEnvironmentRoleTrees(this.flowSession.SittingKey), m));
        }

        public Task<bool?> DeleteExternalProvider(SharedExternalProvider sharedExternalProvider)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.DeleteExternalProvider(this.flowSession.SittingKey, sharedExternalProvider), m));
        }

        /// <summary>
        /// Only profile.Login is sent, together with the roles as given. Because profile is
        /// dereferenced inside the lambda, a null profile fails while the bus runs the call rather
        /// than on entry to this method.
        /// </summary>
        public Task<bool?> SetRoles(SharedUserProfile profile, IEnumerable<SharedRole> roles)
        { 
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SetRoles(this.flowSession.SittingKey, profile.Login, roles), m));                  
        }

        public Task<IEnumerable<SharedRole>> GetUserRoles(string login)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetUserRoles(this.flowSession.SittingKey, login), m));
        }

        public Task<IEnumerable<SharedExternalProvider>> GetExternalProviders()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetExternalProviders(this.flowSession.SittingKey), m));
        }

        /// <summary>
        /// Several calls here return List rather than IEnumerable. The return type simply mirrors
        /// what the server method produces.
        /// </summary>
        public Task<List<SharedCustomProperty>> GetCustomProperties()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetCustomProperties(this.flowSession.SittingKey), m));
        }

        public Task<bool?> SaveCustomUserProperties(List<SharedCustomUserProperty> properties)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SaveCustomUserProperties(this.flowSession.SittingKey, properties), m));
        }

        public Task<List<SharedCustomUserProperty>> GetCustomUserProperties(string login)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetCustomUserProperties(this.flowSession.SittingKey, login), m));
        }

        /// <summary>
        /// Only the property's Name is sent. The server receives no other part of the object, so
        /// two properties with the same name cannot be told apart by this call.
        /// </summary>
        public Task<bool?> DeleteCustomProperty(SharedCustomProperty sharedCustomProperty)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.DeleteCustomProperty(this.flowSession.SittingKey, sharedCustomProperty.Name), m));
        }

        /// <summary>
        /// The Name and Login pair is what identifies a per-user property on the server. For
        /// example, a property named "Dept" for login "a" leaves "Dept" for login "b" untouched,
        /// since only the pair is passed.
        /// </summary>
        public Task<bool?> DeleteCustomUserProperty(SharedCustomUserProperty sharedCustomUserProperty)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.DeleteCustomUserProperty(this.flowSession.SittingKey, sharedCustomUserProperty.Name, sharedCustomUserProperty.Login), m));
        }

        /// <summary>
        /// The silent flag is forwarded as TryCallAsync's third argument. This is the only method
        /// in the class that supplies that argument; every other call uses the bus's two-argument
        /// form.
        /// </summary>
        public Task<List<SharedConnectorSpecies>> GetConnectorSpecies(bool silent)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetConnectorSpecies(this.flowSession.SittingKey), m, silent));
        }

        public Task<SharedConnectorService> GetConnectorService(Guid connectorServiceId)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetConnectorService(this.flowSession.SittingKey, connectorServiceId), m));
        }

        public Task<bool?> PingConnectorService(Guid connectorService)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.PingConnectorService(this.flowSession.SittingKey, connectorService), m));
        }

        /// <summary>
        /// The configuration dictionary is passed through unchanged. It maps Guid keys to string
        /// values for the connector identified by connectorId.
        /// </summary>
        public Task<SharedConnectorTestCredentialsResult> TestCredentials(Guid connectorId, Dictionary<Guid, string> configuration)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.TestConnectorCredentials(this.flowSession.SittingKey, connectorId, configuration), m));
        }

        /// <summary>
        /// The session's Login is added as an argument, and a literal empty string is passed as the
        /// final one. Callers cannot supply either value.
        /// </summary>
        public Task<SharedConnectorTaskUI> GetConnectorManagementUI(Guid connectorId)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetConnectorManagementUI(this.flowSession.SittingKey, connectorId,
                    this.flowSession.Login, ""), m));
        }

        public Task<bool?> SaveCustomProperty(SharedCustomProperty property)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SaveCustomProperty(this.flowSession.SittingKey, property), m));
        }

        public Task<bool?> DeleteRoleTree(SharedRoleTree sharedRoleTree)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.DeleteRoleTree(this.flowSession.SittingKey, sharedRoleTree), m));
        }
        public Task<List<SharedConnectorConfiguration>> GetConnectorConfigurations()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetConnectorConfigurations(this.flowSession.SittingKey), m));
        }

        /// <summary>
        /// This save returns validation results instead of a nullable bool, so callers get the
        /// server's validation outcome directly.
        /// </summary>
        public Task<SharedConnectorValidationResults> SaveConnectorConfiguration(SharedConnectorConfiguration connectorConfiguration)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SaveConnectorConfiguration(this.flowSession.SittingKey, connectorConfiguration), m));
        }

        public Task<List<SharedConnectorUserSettings>> GetConnectorUserSettings(string login)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetConnectorUserSettings(this.flowSession.SittingKey, login), m));
        }

        /// <summary>
        /// The result is keyed by string, as returned by the server. No transformation happens on
        /// the client side.
        /// </summary>
        public Task<Dictionary<string, SharedProfileConnectorsUserSettings>> GetProfileConnectorsUserSettings()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetProfileConnectorsUserSettings(this.flowSession.SittingKey), m));
        }

        public Task<bool?> SaveConnectorUserSettings(List<SharedConnectorUserSettings> connectorUserSettings)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SaveConnectorUserSettings(this.flowSession.SittingKey, connectorUserSettings), m));
        }

        public Task<List<string>> GetUserGroups()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetUserGroups(this.flowSession.SittingKey), m));
        }

        public Task<bool?> SetEventConfiguration(SharedEventConfiguration config)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SetEventConfiguration(this.flowSession.SittingKey, config), m));
        }

        public Task<List<SharedHelpRequest>> GetHelpRequests()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetHelpRequests(this.flowSession.SittingKey), m));
        }

        /// <summary>
        /// Like the other directory sync calls, this server method takes the sync source first and
        /// the sitting key second.
        /// </summary>
        public Task<List<SharedAdSyncConfig>> GetAdSyncConfigs(SharedSyncSource sharedSyncSource)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                  this.serverBus.TryCallAsync(async (s, measure) => await s.GetAdSyncConfigs(sharedSyncSource, this.flowSession.SittingKey), m));
        }

        /// <summary>
        /// The configs enumerable is handed to the server call as is. It is enumerated wherever the
        /// bus or serializer consumes it, not here.
        /// </summary>
        public Task<bool?> SaveAdSyncConfigs(SharedSyncSource sharedSyncSource, IEnumerable<SharedAdSyncConfig> configs)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SaveAdSyncConfigs(sharedSyncSource, this.flowSession.SittingKey, configs), m));
        }

        /// <summary>
        /// SyncAd takes no settings of its own; it uses the sync source plus the key, in that
        /// order.
        /// </summary>
        public Task<bool?> SyncAd(SharedSyncSource sharedSyncSource)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SyncAd(sharedSyncSource, this.flowSession.SittingKey), m));
        }

        /// <summary>
        /// The LDAP and Azure settings each come as a save and get pair that sends only the sitting
        /// key plus, for saves, the config object.
        /// </summary>
        public Task<bool?> SaveAdLdapConfig(SharedAdLdapConfig property)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SaveAdLdapConfig(this.flowSession.SittingKey, property), m));
        }
        public Task<SharedAdLdapConfig> GetAdLdapConfig()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetAdLdapConfig(this.flowSession.SittingKey), m));
        }

        public Task<bool?> SaveAdAzureConfig(SharedAdAzureConfig property)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SaveAdAzureConfig(this.flowSession.SittingKey, property), m));
        }
        public Task<SharedAdAzureConfig> GetAdAzureConfig()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetAdAzureConfig(this.flowSession.SittingKey), m));
        }

        public Task<List<SharedDevice>> GetDevices()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetDevices(this.flowSession.SittingKey), m));
        }

        /// <summary>
        /// This overload goes to a different server method, GetDevicesByUserId, and returns device
        /// sittings rather than devices. Overload resolution on the string argument is all that
        /// separates it from GetDevices().
        /// </summary>
        public Task<List<SharedDeviceSitting>> GetDevices(string userId)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetDevicesByUserId(this.flowSession.SittingKey, userId), m));
        }

        public Task<bool?> SaveDevice(SharedDevice device)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SaveDevice(this.flowSession.SittingKey, device), m));
        }

        /// <summary>
        /// The result is a nullable bool from the bus, not a plain bool. Callers must handle the
        /// case where no value comes back.
        /// </summary>
        public Task<bool?> IsDeviceManagementEnabled()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.IsDeviceManagementEnabled(this.flowSession.SittingKey), m));
        }

        public Task<bool?> SaveExternalProvider(SharedExternalProvider sharedExternalProvider)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SaveExternalProvider(this.flowSession.SittingKey, sharedExternalProvider), m));
        }

        /// <summary>
        /// All four help request operations pass the request object before the sitting key. This is
        /// the reverse of most other calls in this class.
        /// </summary>
        public Task<bool?> SaveHelpRequest(SharedHelpRequest sharedHelpRequest)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SaveHelpRequest(sharedHelpRequest, this.flowSession.SittingKey), m));
        }

        public Task<bool?> DeleteHelpRequest(SharedHelpRequest sharedHelpRequest)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.DeleteHelpRequest(sharedHelpRequest, this.flowSession.SittingKey), m));
        }

        public Task<bool?> TakeOverHelpRequest(SharedHelpRequest sharedHelpRequest)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.TakeOverHelpRequest(sharedHelpRequest, this.flowSession.SittingKey), m));
        }

        public Task<bool?> SetHelpRequestInProgress(SharedHelpRequest sharedHelpRequest)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SetHelpRequestInProgress(sharedHelpRequest, this.flowSession.SittingKey), m));
        }

        public Task<SharedUltimateOpenIdConfiguration> GetOpenIdConfiguration()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetOpenIdConfiguration(this.flowSession.SittingKey), m));
        }

        /// <summary>
        /// The OpenID save takes the configuration first and the key second. The get and delete
        /// calls send only the key.
        /// </summary>
        public Task<bool?> SaveOpenIdConfiguration(SharedUltimateOpenIdConfiguration openIdConfiguration)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SaveOpenIdConfiguration(openIdConfiguration, this.flowSession.SittingKey), m));
        }

        public Task<bool?> DeleteOpenIdConfiguration()
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.DeleteOpenIdConfiguration(this.flowSession.SittingKey), m));
        }

        /// <summary>
        /// Both arguments are strings, so swapping userId and the sitting key would still compile
        /// but send the wrong values. Keep the userId-then-key order the server method declares.
        /// </summary>
        public Task<SharedUserLockoutInfo> GetLockedOutInfo(string userId)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetLockedOutInfo(userId, this.flowSession.SittingKey), m));
        }

        /// <summary>
        /// As with UnregisterConnectorService, the result is discarded and awaited, so the Task
        /// finishes only after the unlock call returns.
        /// </summary>
        public async Task UnlockUser(string userId)
        {
            await RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.UnlockUser(userId, this.flowSession.SittingKey), m));
        }

        /// <summary>
        /// The role and the sitting key are both strings passed role first. Here too the order is
        /// the only guard against mixing them up.
        /// </summary>
        public Task<IEnumerable<SharedUserProfile>> GetUsersByRole(string role)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.GetUsersByRole(role, this.flowSession.SittingKey), m));
        }

        /// <summary>
        /// The session's Login is inserted between the connector id and the request. The server's
        /// reply is returned as a raw string without parsing.
        /// </summary>
        public Task<string> SendConnectorServiceRelayMessage(Guid connectorServiceId, Guid connectorId, string request)
        {
            return RootTimeMeasurement.MeasureAsync(m =>
                this.serverBus.TryCallAsync(async (s, measure) => await s.SendConnectorServiceRelayMessage(this.flowSession.SittingKey,
                    connectorServiceId, connectorId, this.flowSession.Login, request), m));
        }

        /// <summary>
        /// Both the server reference and the bus are replaced with the supplied server and state.
        /// Operations started after this call go to the supplied server through a bus configured
        /// with the given state.
        /// </summary>
        public void BypassServer(IBasicAdminServer<Guid> server, ExceptionHandlerServerBusState testState)
        {
            this.basicAdminServer = server;
            // The bus is rebuilt because it was constructed around the previous server instance.
            // Assigning only basicAdminServer would leave every operation still calling through
            // the old bus. The session's translations are reused unchanged.
            this.serverBus = new ExceptionHandlerBus<IBasicAdminServer<Guid>>(this.basicAdminServer, this.flowSession.Translations,
                testState);
        }
        
        /// <summary>
        /// This field is fixed for the instance's lifetime. Every call reads the sitting key
        /// through it at the time the call runs, and some calls also read the login.
        /// </summary>
        private readonly IFlowSession flowSession;
        /// <summary>
        /// This field is not readonly because BypassServer replaces it. After construction it is
        /// only read when a new bus is built.
        /// </summary>
        private IBasicAdminServer<Guid> basicAdminServer;
        /// <summary>
        /// Every operation routes through this bus. BypassServer reassigns it, so operations use
        /// whichever bus is current when they start.
        /// </summary>
        private ExceptionHandlerBus<IBasicAdminServer<Guid>> serverBus;        
    }
}
