using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

using Elberix.Flow.Communication.DC;
using Elberix.Flow.Communication.DC.Administration;
using Elberix.Flow.Communication.DC.Authentication;
using Elberix.Flow.Communication.DC.Environment;
using Elberix.Flow.Communication.DC.WorkflowAdministration;

// ReSharper disable InheritdocInvalidUsage

namespace Elberix.Flow.Communication.Interfaces
{
    /// <summary>
    /// Services for the Admin user interface pages, a.k.a the old BasicAdmin
    /// </summary>
    /// <typeparam name="TSession"></typeparam>
    public interface IBasicAdminServer<TSession> : IFlowServerGateway
    {
        #region User Profile

        /// <summary>
        /// Gets user profiles.
        /// </summary>
        /// <param name="session">The session key.</param>
        /// <returns>User profiles</returns>
        FlowServerResponse<IEnumerable<SharedUserProfile>> GetUserProfiles(TSession session);

        /// <summary>
        /// Gets all user profiles with roles.
        /// </summary>
        /// <param name="session">The session key.</param>
        /// <returns>User profiles as objects with Roles as a child collection for that object.</returns>
        FlowServerResponse<IEnumerable<SharedUserProfileWithRoles>> GetUserProfilesWithRoles(TSession session);


        /// <summary>
        /// Get all existing schedule configurations.
        /// </summary>
        /// <param name="session">The session key.</param>
        /// <returns>list of schedule configurations.</returns>
        FlowServerResponse<IEnumerable<SharedFlowServerObjectScheduleConfiguration>> GetScheduleConfigurations(TSession session);

        /// <summary>
        /// Save a user-profile.
        /// </summary>
        /// <param name="profile">The user profile to save.</param>
        /// <param name="sittingKey">The session key.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveUserProfile(TSession sittingKey, SharedUserProfile profile);
        #endregion

        /// <summary>
        /// Gets the role trees.
        /// </summary>
        /// <param name="session">The session key.</param>
        /// <returns>The role trees.</returns>
        FlowServerResponse<IEnumerable<SharedRoleTree>> GetRoleTrees(TSession session);


        /// <summary>
        /// Gets the active directory groups.
        /// </summary>
        /// <param name="sharedSyncSource"></param>
        /// <param name="sitting">The session key.</param>
        /// <returns></returns>
        Task<FlowServerResponse<IEnumerable<SharedActiveDirectoryGroups>>> GetActiveDirectoryGroups(SharedSyncSource sharedSyncSource, TSession sitting);


        /// <summary>
        /// Gets the admin content display settings groups.
        /// </summary>
        /// <param name="session">The session key.</param>
        /// <returns></returns>
        FlowServerResponse<SharedAdminContentDisplaySettings> GetAdminContentDisplaySettingsGroups(TSession session);

        #region Roletree
        /// <summary>
        /// Save a roletree.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="tree">Role tree.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveRoleTree(TSession sittingKey, SharedRoleTree tree);
        #endregion

        /// <summary>
        /// Gets the connector configurations.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <returns></returns>
        FlowServerResponse<List<SharedConnectorConfiguration>> GetConnectorConfigurations(TSession sittingKey);

        /// <summary>
        /// Saves a connectorConfiguration.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="connectorConfiguration"></param>
        /// <returns></returns>
        FlowServerResponse<SharedConnectorValidationResults> SaveConnectorConfiguration(TSession sittingKey, SharedConnectorConfiguration connectorConfiguration);

        /// <summary>
        /// Delete a connector configuration.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="sharedConnectorConfiguration"></param>
        /// <returns></returns>
        FlowServerResponse<bool?> DeleteConnectorConfiguration(TSession sittingKey, SharedConnectorConfiguration sharedConnectorConfiguration);

        /// <summary>
        /// Deletes a user profile.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="sharedUserProfile">User profile</param>
        /// <returns></returns>
        FlowServerResponse<bool?> DeleteUserProfile(TSession sittingKey, SharedUserProfile sharedUserProfile);

        #region SharedRoleTree
        /// <summary>
        /// Deletes a role tree.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="sharedRoleTree">The shared role tree.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> DeleteRoleTree(TSession sittingKey, SharedRoleTree sharedRoleTree);
        #endregion

        /// <summary>
        /// Deletes an external provider.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="sharedExternalProvider">The shared external provider.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> DeleteExternalProvider(TSession sittingKey, SharedExternalProvider sharedExternalProvider);

        /// <summary>
        /// Sets roles for profile/user.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="profile">For what user/profile the roles should be set.</param>
        /// <param name="roles">The roles.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SetRoles(TSession sittingKey, string profile, IEnumerable<SharedRole> roles);

        /// <summary>
        /// Gets user roles.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="login">The login.</param>
        /// <returns></returns>
        FlowServerResponse<IEnumerable<SharedRole>> GetUserRoles(TSession sittingKey, string login);

        /// <summary>
        /// Gets the external providers.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <returns></returns>
        FlowServerResponse<IEnumerable<SharedExternalProvider>> GetExternalProviders(TSession sittingKey);

        /// <summary>
        /// Saves an external provider.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="sharedExternalProvider">The shared external provider.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveExternalProvider(TSession sittingKey, SharedExternalProvider sharedExternalProvider);

        /// <summary>
        /// Gets all user groups specified on user profiles.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <returns>List of usergroup names.</returns>
        FlowServerResponse<List<string>> GetUserGroups(TSession sittingKey);

        #region Custom Property
        /// <summary>
        /// Gets custom properties.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <returns>All custom properties.</returns>
        FlowServerResponse<List<SharedCustomProperty>> GetCustomProperties(TSession sittingKey);

        /// <summary>
        /// Gets custom user properties.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="login">The login.</param>
        /// <returns>All custom user properties for a specific login.</returns>
        FlowServerResponse<List<SharedCustomUserProperty>> GetCustomUserProperties(TSession sittingKey, string login);

        /// <summary>
        /// Saves a custom property.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="property">The shared custom property.</param>
        /// <returns>If the save succeeded.</returns>
        FlowServerResponse<bool?> SaveCustomProperty(TSession sittingKey, SharedCustomProperty property);

        /// <summary>
        /// Saves custom user properties.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="properties">The properties.</param>
        /// <returns>Returns if the save succeeded.</returns>
        FlowServerResponse<bool?> SaveCustomUserProperties(TSession sittingKey, List<SharedCustomUserProperty> properties);

        /// <summary>
        /// Deletes a custom property.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> DeleteCustomProperty(TSession sittingKey, string name);

        /// <summary>
        /// Deletes custom user properties.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="name">The name.</param>
        /// <param name="login">The login.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> DeleteCustomUserProperty(TSession sittingKey, string name, string login);
        #endregion

        /// <summary>
        /// Gets the connector specs.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <returns></returns>
        FlowServerResponse<List<SharedConnectorSpecies>> GetConnectorSpecies(TSession sittingKey);

        /// <summary>
        /// Gets the connector service.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="serviceId">The service identifier.</param>
        /// <returns></returns>
        FlowServerResponse<SharedConnectorService> GetConnectorService(TSession sittingKey, Guid serviceId);

        /// <summary>
        /// Pings the connector service.
        /// </summary>
        /// <param name="flowSessionSittingKey">The session key.</param>
        /// <param name="serviceIdment">The service ident.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> PingConnectorService(TSession flowSessionSittingKey, Guid serviceIdment);

        /// <summary>
        /// Test the connector configuration specified by this configuration id.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="connectorId">The connector identifier.</param>
        /// <param name="configurationment">The connector configuration</param>
        /// <returns></returns>
        FlowServerResponse<bool?> TestConnectorCredentials(TSession sittingKey, Guid connectorId, Dictionary<Guid, string> configurationment);

        /// <summary>
        /// Gets the connector user settings.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="login">The login.</param>
        /// <returns></returns>
        FlowServerResponse<List<SharedConnectorUserSettings>> GetConnectorUserSettings(TSession sittingKey, string login);

        /// <summary>
        /// Saves the connector user settings.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="connectorUserSettings">The connector user settings.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveConnectorUserSettings(TSession sittingKey, List<SharedConnectorUserSettings> connectorUserSettings);

        /// <summary>
        /// Sets the event configuration.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="config">The configuration.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SetEventConfiguration(TSession sittingKey, SharedEventConfiguration config);

        /// <summary>
        /// Gets all help requests.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <returns></returns>
        FlowServerResponse<List<SharedHelpRequest>> GetHelpRequests(TSession sittingKey);

        /// <summary>
        /// Gets the ad sync configs.
        /// </summary>
        /// <param name="syncSource"></param>
        /// <param name="sittingKey">The session key.</param>
        /// <returns>null if not enough info in flow settings</returns>
        FlowServerResponse<List<SharedAdSyncConfig>> GetAdSyncConfigs(SharedSyncSource syncSource, TSession sittingKey);

        /// <summary>
        /// Saves the ad sync configs.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="configs">The configurations.</param>
        /// <param name="sharedSyncSource">The Ad source that the operation will be working on</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveAdSyncConfigs(SharedSyncSource sharedSyncSource, TSession sittingKey, IEnumerable<SharedAdSyncConfig> configs);

        /// <summary>
        /// Synchronizes ad info into flow.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="sharedSyncSource"></param>
        /// <returns></returns>
        Task<FlowServerResponse<bool?>> SyncAd(SharedSyncSource sharedSyncSource, TSession sittingKey);

        /// <summary>
        /// Saves the ad ldap config.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="sharedAdLdapConfig">The ldap config.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveAdLdapConfig(TSession sittingKey, SharedAdLdapConfig sharedAdLdapConfig);

        /// <summary>
        /// Sets the configurations required for the active directory integration with azure.
        /// </summary>
        /// <param name="sittingKey"></param>
        /// <param name="sharedAdAzureConfig"></param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveAdAzureConfig(TSession sittingKey, SharedAdAzureConfig sharedAdAzureConfig);


        /// <summary>
        /// Retrives the ad ldap config.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <returns></returns>
        FlowServerResponse<SharedAdLdapConfig> GetAdLdapConfig(TSession sittingKey);

        /// <summary>
        /// Gets the azure ad config.
        /// </summary>
        /// <param name="sittingKey"></param>
        /// <returns></returns>
        FlowServerResponse<SharedAdAzureConfig> GetAdAzureConfig(TSession sittingKey);

        /// <summary>
        /// Gets the devices.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <returns></returns>
        FlowServerResponse<List<SharedDevice>> GetDevices(TSession sittingKey);

        /// <summary>
        /// Gets the devices by user identifier.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="userId">The user identifier.</param>
        /// <returns></returns>
        FlowServerResponse<List<SharedDeviceSitting>> GetDevicesByUserId(TSession sittingKey, string userId);

        /// <summary>
        /// Saves the device.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveDevice(TSession sittingKey, SharedDevice device);

        /// <summary>
        /// Determines whether [is device management enabled] [the specified sitting key].
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> IsDeviceManagementEnabled(TSession sittingKey);

        /// <summary>
        /// Gets the open id configuration.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        FlowServerResponse<SharedUltimateOpenIdConfiguration> GetOpenIdConfiguration(TSession sittingKey);


        /// <summary>
        /// Saves the open id configuration.
        /// </summary>
        /// <param name="openIdConfiguration">The open id configuration.</param>
        /// <param name="sittingKey">The session key.</param>
        FlowServerResponse<bool?> SaveOpenIdConfiguration(SharedUltimateOpenIdConfiguration openIdConfiguration, TSession sittingKey);


        /// <summary>
        /// Saves the help request.
        /// </summary>
        /// <param name="sharedHelpRequest">The shared help request.</param>
        /// <param name="sittingKey">The session key.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SaveHelpRequest(SharedHelpRequest sharedHelpRequest, TSession sittingKey);

        /// <summary>
        /// Deletes the help request.
        /// </summary>
        /// <param name="sharedHelpRequest">The shared help request.</param>
        /// <param name="sittingKey">The session key.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> DeleteHelpRequest(SharedHelpRequest sharedHelpRequest, TSession sittingKey);

        /// <summary>
        /// Takes over help request.
        /// </summary>
        /// <param name="sharedHelpRequest">The shared help request.</param>
        /// <param name="sittingKey">The session key.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> TakeOverHelpRequest(SharedHelpRequest sharedHelpRequest, TSession sittingKey);

        /// <summary>
        /// Sets the help request in progress.
        /// </summary>
        /// <param name="sharedHelpRequest">The shared help request.</param>
        /// <param name="sittingKey">The session key.</param>
        /// <returns></returns>
        FlowServerResponse<bool?> SetHelpRequestInProgress(SharedHelpRequest sharedHelpRequest, TSession sittingKey);

        /// <summary>
        /// Deletes the open id configuration.
        /// </summary>
        /// <param name="sittingKey"></param>
        /// <returns></returns>
        FlowServerResponse<bool?> DeleteOpenIdConfiguration(TSession sittingKey);

        /// <summary>
        /// Gets the environments with roles.
        /// </summary>
        /// <param name="sittingKeyment">The session key.</param>
        /// <returns></returns>
        FlowServerResponse<IEnumerable<SharedRoleTree>> GetEnvironmentRoleTrees(TSession sittingKeyment);

        /// <summary>
        /// Gets all roles trees divided into sections.
        /// </summary>
        /// <param name="sittingKeyment">The session key.</param>
        /// <returns></returns>
        FlowServerResponse<IEnumerable<SharedRoleTree>> GetAllRolesTreesDividedIntoSections(TSession sittingKeyment);

        /// <summary>
        /// Gets the profile connectors user settings.
        /// </summary>
        /// <param name="sittingKey">The session key.</param>
        /// <returns></returns>
        FlowServerResponse<Dictionary<string, SharedProfileConnectorsUserSettings>> GetProfileConnectorsUserSettings(TSession sittingKey);

        /// <summary>
        /// Gets information about user lockout
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        FlowServerResponse<SharedUserLockoutInfo> GetLockedOutInfo(string userId, TSession session);

        /// <summary>
        /// Unlock user
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="session"></param>
        /// <returns></returns>
        FlowServerVoidResponse UnlockUser(string userId, TSession session);
    }
}
