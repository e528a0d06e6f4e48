/*
 * Declares the asynchronous administration calls a flow server gateway offers for user profiles,
 * roles, connectors, custom properties, directory sync, devices, OpenID settings and help
 * requests. Each member returns a Task that wraps either FlowServerResponse<T> or
 * FlowServerVoidResponse, so callers await the call and then read the payload from the wrapped
 * response. The interface adds these members to IFlowServerGateway. Each member takes a session of
 * the caller-chosen TSession type, but the session's position in the argument list differs from
 * member to member.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>
    /// TSession is marked in, so it may appear only as an input; a member that returned TSession
    /// would not compile. An implementation written for a base session type can also be used where
    /// a more derived session type is expected.
    /// </summary>
    public interface IBasicAdminServer<in TSession> : IFlowServerGateway
    {
        //Basic Configurations
        Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> GetUserProfiles(TSession session);
        /// <summary>
        /// Despite the singular wording of the name, the payload is typed as a sequence of
        /// profiles, so callers must handle zero, one or more items.
        /// </summary>
        Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> GetUserProfileOrNullWithId(TSession session, string id);
        Task<FlowServerResponse<IEnumerable<SharedUserProfileWithRoles>>> GetUserProfilesWithRoles(TSession session);
        Task<FlowServerResponse<IEnumerable<SharedFlowServerObjectScheduleConfiguration>>> GetScheduleConfigurations(TSession session);
        /// <summary>
        /// Save and delete members wrap a bool?, so a caller can receive true, false or null inside
        /// the response and must handle all three.
        /// </summary>
        Task<FlowServerResponse<bool?>> SaveUserProfile(TSession sittingKey, SharedUserProfile profile);
        Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetRoleTrees(TSession session);
        /// <summary>
        /// Here the sync source comes before the session, the reverse of most members; the
        /// sync-source members further down follow the same order.
        /// </summary>
        Task<FlowServerResponse<IEnumerable<SharedActiveDirectoryGroups>>> GetActiveDirectoryGroups(SharedSyncSource sharedSyncSource, TSession sitting);
        Task<FlowServerResponse<SharedAdminContentDisplaySettings>> GetAdminContentDisplaySettingsGroups(TSession session);
        Task<FlowServerResponse<bool?>> SaveRoleTree(TSession sittingKey, SharedRoleTree tree);
        Task<FlowServerResponse<List<SharedConnectorConfiguration>>> GetConnectorConfigurations(TSession sittingKey);
        /// <summary>
        /// Saving a connector configuration returns validation results instead of the bool? that
        /// the other save members return.
        /// </summary>
        Task<FlowServerResponse<SharedConnectorValidationResults>> SaveConnectorConfiguration(TSession sittingKey, SharedConnectorConfiguration connectorConfiguration);
        Task<FlowServerResponse<bool?>> DeleteConnectorConfiguration(TSession sittingKey, SharedConnectorConfiguration sharedConnectorConfiguration);
        /// <summary>
        /// Unregistering returns a FlowServerVoidResponse with no payload, unlike the delete
        /// members beside it, which return bool?.
        /// </summary>
        Task<FlowServerVoidResponse> UnregisterConnectorService(TSession sittingKey, SharedConnectorConfiguration sharedConnectorConfiguration);
        Task<FlowServerResponse<bool?>> DeleteUserProfile(TSession sittingKey, SharedUserProfile sharedUserProfile);
        Task<FlowServerResponse<bool?>> DeleteRoleTree(TSession sittingKey, SharedRoleTree sharedRoleTree);
        Task<FlowServerResponse<bool?>> DeleteExternalProvider(TSession sittingKey, SharedExternalProvider sharedExternalProvider);
        /// <summary>
        /// The profile is given as a string here, whereas SaveUserProfile and DeleteUserProfile
        /// take a full SharedUserProfile.
        /// </summary>
        Task<FlowServerResponse<bool?>> SetRoles(TSession sittingKey, string profile, IEnumerable<SharedRole> roles);
        Task<FlowServerResponse<IEnumerable<SharedRole>>> GetUserRoles(TSession sittingKey, string login);
        Task<FlowServerResponse<IEnumerable<SharedExternalProvider>>> GetExternalProviders(TSession sittingKey);
        Task<FlowServerResponse<bool?>> SaveExternalProvider(TSession sittingKey, SharedExternalProvider sharedExternalProvider);
        Task<FlowServerResponse<List<string>>> GetUserGroups(TSession sittingKey);
        Task<FlowServerResponse<List<SharedCustomProperty>>> GetCustomProperties(TSession sittingKey);
        Task<FlowServerResponse<List<SharedCustomUserProperty>>> GetCustomUserProperties(TSession sittingKey, string login);
        Task<FlowServerResponse<bool?>> SaveCustomProperty(TSession sittingKey, SharedCustomProperty property);
        Task<FlowServerResponse<bool?>> SaveCustomUserProperties(TSession sittingKey, List<SharedCustomUserProperty> properties);
        Task<FlowServerResponse<bool?>> DeleteCustomProperty(TSession sittingKey, string name);
        /// <summary>
        /// Removing a per-user custom property needs both the property name and the login, while
        /// DeleteCustomProperty takes the name alone.
        /// </summary>
        Task<FlowServerResponse<bool?>> DeleteCustomUserProperty(TSession sittingKey, string name, string login);
        Task<FlowServerResponse<List<SharedConnectorSpecies>>> GetConnectorSpecies(TSession sittingKey);
        Task<FlowServerResponse<SharedConnectorService>> GetConnectorService(TSession sittingKey, System.Guid serviceId);
        Task<FlowServerResponse<DC.SharedConnectorTaskUI>> GetConnectorManagementUI(TSession sittingKey, System.Guid connectorId, string login, string role);
        /// <summary>
        /// Both the connector service id and the connector id are needed to address the relay; the
        /// request and the reply are plain strings.
        /// </summary>
        Task<FlowServerResponse<string>> SendConnectorServiceRelayMessage(TSession sittingKey, System.Guid connectorServiceId, System.Guid connectorId, string login, string request);
        Task<FlowServerResponse<bool?>> PingConnectorService(TSession flowSessionSittingKey, System.Guid serviceId);
        /// <summary>
        /// The configuration to test is a map from Guid keys to string values, not a
        /// SharedConnectorConfiguration.
        /// </summary>
        Task<FlowServerResponse<SharedConnectorTestCredentialsResult>> TestConnectorCredentials(TSession sittingKey, System.Guid connectorId, Dictionary<System.Guid, string> configuration);
        Task<FlowServerResponse<List<SharedConnectorUserSettings>>> GetConnectorUserSettings(TSession sittingKey, string login);
        Task<FlowServerResponse<bool?>> SaveConnectorUserSettings(TSession sittingKey, List<SharedConnectorUserSettings> connectorUserSettings);
        Task<FlowServerResponse<bool?>> SetEventConfiguration(TSession sittingKey, SharedEventConfiguration config);
        Task<FlowServerResponse<List<SharedHelpRequest>>> GetHelpRequests(TSession sittingKey);

        /// <summary>
        /// The directory-sync members take the SharedSyncSource first and the session second.
        /// </summary>
        Task<FlowServerResponse<List<SharedAdSyncConfig>>> GetAdSyncConfigs(SharedSyncSource syncSource, TSession sittingKey);
        Task<FlowServerResponse<bool?>> SaveAdSyncConfigs(SharedSyncSource sharedSyncSource, TSession sittingKey, IEnumerable<SharedAdSyncConfig> configs);
        Task<FlowServerResponse<bool?>> SyncAd(SharedSyncSource sharedSyncSource, TSession sittingKey);
        Task<FlowServerResponse<bool?>> SaveAdLdapConfig(TSession sittingKey, SharedAdLdapConfig sharedAdLdapConfig);
        Task<FlowServerResponse<bool?>> SaveAdAzureConfig(TSession sittingKey, SharedAdAzureConfig sharedAdAzureConfig);
        Task<FlowServerResponse<SharedAdLdapConfig>> GetAdLdapConfig(TSession sittingKey);
        Task<FlowServerResponse<SharedAdAzureConfig>> GetAdAzureConfig(TSession sittingKey);

        Task<FlowServerResponse<List<SharedDevice>>> GetDevices(TSession sittingKey);
        Task<FlowServerResponse<List<SharedDeviceSitting>>> GetDevicesByUserId(TSession sittingKey, string userId);
        Task<FlowServerResponse<bool?>> SaveDevice(TSession sittingKey, SharedDevice device);
        Task<FlowServerResponse<bool?>> IsDeviceManagementEnabled(TSession sittingKey);

        Task<FlowServerResponse<SharedUltimateOpenIdConfiguration>> GetOpenIdConfiguration(TSession sittingKey);
        /// <summary>
        /// The OpenID save and the help request members take the session as the last argument.
        /// </summary>
        Task<FlowServerResponse<bool?>> SaveOpenIdConfiguration(SharedUltimateOpenIdConfiguration openIdConfiguration, TSession sittingKey);
        Task<FlowServerResponse<bool?>> SaveHelpRequest(SharedHelpRequest sharedHelpRequest, TSession sittingKey);
        Task<FlowServerResponse<bool?>> DeleteHelpRequest(SharedHelpRequest sharedHelpRequest, TSession sittingKey);
        Task<FlowServerResponse<bool?>> TakeOverHelpRequest(SharedHelpRequest sharedHelpRequest, TSession sittingKey);
        Task<FlowServerResponse<bool?>> SetHelpRequestInProgress(SharedHelpRequest sharedHelpRequest, TSession sittingKey);
        Task<FlowServerResponse<bool?>> DeleteOpenIdConfiguration(TSession sittingKey);

        Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetEnvironmentRoleTrees(TSession sittingKey);
        Task<FlowServerResponse<IEnumerable<SharedRoleTree>>> GetAllRolesTreesDividedIntoSections(TSession sittingKey);

        Task<FlowServerResponse<Dictionary<string, SharedProfileConnectorsUserSettings>>> GetProfileConnectorsUserSettings(TSession sittingKey);
        Task<FlowServerResponse<SharedUserLockoutInfo>> GetLockedOutInfo(string userId, TSession session);
        /// <summary>
        /// The lockout members take the user id first and the session last; UnlockUser returns only
        /// a response status with no payload.
        /// </summary>
        Task<FlowServerVoidResponse> UnlockUser(string userId, TSession session);

        /// <summary>
        /// The role name comes first and the session second.
        /// </summary>
        Task<FlowServerResponse<IEnumerable<SharedUserProfile>>> GetUsersByRole(string role, TSession session);
    }
}
