/*
 * Declares the awaitable administration calls for user profiles, roles and role trees, custom
 * properties, connectors and connector services, directory synchronisation, devices, external
 * providers, OpenID configuration and help requests. Every member returns a Task, so callers await
 * each call. Most save, delete and check calls report a bool? rather than a bool, so callers must
 * handle null as well as true and false. Data crosses the boundary as Shared* contract types.
 * Connectors and connector services are addressed by Guid, while users are addressed by login or
 * id strings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Client.Admin
{
  public interface IBasicAdminSession
  {
    /// <summary>
    /// Returns a sequence rather than one profile, so callers must handle zero or several matches
    /// for a single id.
    /// </summary>
    Task<IEnumerable<SharedUserProfile>> GetUserProfilesWithId(string id);

    Task<IEnumerable<SharedUserProfile>> GetUserProfiles();

    Task<IEnumerable<SharedUserProfileWithRoles>> GetUserProfilesWithRoles();

    Task<IEnumerable<SharedFlowServerObjectScheduleConfiguration>> GetScheduleConfigurations();

    Task<bool?> SaveUserProfile(SharedUserProfile profile);

    Task<IEnumerable<SharedRoleTree>> GetRoleTrees();

    /// <summary>
    /// This call, GetAdSyncConfigs, SaveAdSyncConfigs and SyncAd all take a SharedSyncSource, so
    /// groups, sync settings and the sync itself are scoped to the source passed in.
    /// </summary>
    Task<IEnumerable<SharedActiveDirectoryGroups>> GetActiveDirectoryGroups(SharedSyncSource sharedSyncSource);

    Task<SharedAdminContentDisplaySettings> GetAdminContentDisplaySettings();

    Task<bool?> SaveRoleTree(SharedRoleTree tree);

    Task<bool?> DeleteConnectorConfiguration(SharedConnectorConfiguration sharedConnectorConfiguration);

    /// <summary>
    /// Unlike DeleteConnectorConfiguration, this returns a plain Task with no result value, so
    /// callers get no success flag from it.
    /// </summary>
    Task UnregisterConnectorService(SharedConnectorConfiguration sharedConnectorConfiguration);

    Task<bool?> DeleteUserProfile(SharedUserProfile sharedUserProfile);

    Task<IEnumerable<SharedRoleTree>> GetEnvironmentRoleTrees();

    Task<bool?> DeleteExternalProvider(SharedExternalProvider sharedExternalProvider);

    /// <summary>
    /// Takes the profile and the role sequence together in one call, not one role at a time.
    /// </summary>
    Task<bool?> SetRoles(SharedUserProfile profile, IEnumerable<SharedRole> roles);

    Task<IEnumerable<SharedRole>> GetUserRoles(string login);

    Task<IEnumerable<SharedExternalProvider>> GetExternalProviders();

    Task<List<SharedCustomProperty>> GetCustomProperties();

    Task<bool?> SaveCustomUserProperties(List<SharedCustomUserProperty> properties);

    Task<List<SharedCustomUserProperty>> GetCustomUserProperties(string login);

    Task<bool?> DeleteCustomProperty(SharedCustomProperty sharedCustomProperty);

    Task<bool?> DeleteCustomUserProperty(SharedCustomUserProperty sharedCustomUserProperty);

    Task<List<SharedConnectorSpecies>> GetConnectorSpecies(bool silent);

    Task<SharedConnectorService> GetConnectorService(Guid connectorServiceId);

    Task<bool?> PingConnectorService(Guid connectorService);

    /// <summary>
    /// The configuration maps Guid keys to string values, and the outcome comes back as a result
    /// object instead of a bool?.
    /// </summary>
    Task<SharedConnectorTestCredentialsResult> TestCredentials(Guid connectorId,
      Dictionary<Guid, string> configuration);

    Task<SharedConnectorTaskUI> GetConnectorManagementUI(Guid connectorServiceId);

    Task<bool?> SaveCustomProperty(SharedCustomProperty property);

    Task<bool?> DeleteRoleTree(SharedRoleTree sharedRoleTree);

    Task<List<SharedConnectorConfiguration>> GetConnectorConfigurations();

    /// <summary>
    /// Returns validation results rather than a bool?, so callers inspect that object to learn
    /// whether the save went through.
    /// </summary>
    Task<SharedConnectorValidationResults> SaveConnectorConfiguration(SharedConnectorConfiguration connectorConfiguration);

    Task<List<SharedConnectorUserSettings>> GetConnectorUserSettings(string login);

    Task<Dictionary<string, SharedProfileConnectorsUserSettings>> GetProfileConnectorsUserSettings();

    Task<bool?> SaveConnectorUserSettings(List<SharedConnectorUserSettings> connectorUserSettings);
    Task<List<string>> GetUserGroups();
    Task<bool?> SetEventConfiguration(SharedEventConfiguration config);

    Task<List<SharedHelpRequest>> GetHelpRequests();

    Task<List<SharedAdSyncConfig>> GetAdSyncConfigs(SharedSyncSource sharedSyncSource);

    Task<bool?> SaveAdSyncConfigs(SharedSyncSource sharedSyncSource, IEnumerable<SharedAdSyncConfig> configs);

    Task<bool?> SyncAd(SharedSyncSource sharedSyncSource);

    Task<bool?> SaveAdLdapConfig(SharedAdLdapConfig property);

    Task<SharedAdLdapConfig> GetAdLdapConfig();

    Task<bool?> SaveAdAzureConfig(SharedAdAzureConfig property);

    Task<SharedAdAzureConfig> GetAdAzureConfig();

    Task<List<SharedDevice>> GetDevices();

    /// <summary>
    /// This overload is filtered by user id and returns SharedDeviceSitting items, a different
    /// element type from the parameterless GetDevices.
    /// </summary>
    Task<List<SharedDeviceSitting>> GetDevices(string userId);

    Task<bool?> SaveDevice(SharedDevice device);

    Task<bool?> IsDeviceManagementEnabled();
    Task<bool?> SaveExternalProvider(SharedExternalProvider sharedExternalProvider);

    Task<SharedUltimateOpenIdConfiguration> GetOpenIdConfiguration();

    Task<bool?> SaveOpenIdConfiguration(SharedUltimateOpenIdConfiguration openIdConfiguration);
    /// <summary>
    /// Save, delete, take over and mark-in-progress all take the whole SharedHelpRequest object
    /// rather than an identifier.
    /// </summary>
    Task<bool?> SaveHelpRequest(SharedHelpRequest sharedHelpRequest);

    Task<bool?> DeleteHelpRequest(SharedHelpRequest sharedHelpRequest);

    Task<bool?> TakeOverHelpRequest(SharedHelpRequest sharedHelpRequest);

    Task<bool?> SetHelpRequestInProgress(SharedHelpRequest sharedHelpRequest);

    /// <summary>
    /// Takes no argument, unlike the other deletes, which receive the object to remove.
    /// </summary>
    Task<bool?> DeleteOpenIdConfiguration();

    Task<SharedUserLockoutInfo> GetLockedOutInfo(string userId);

    /// <summary>
    /// Returns a plain Task, so unlocking gives no success flag; GetLockedOutInfo is the matching
    /// read for the same user id.
    /// </summary>
    Task UnlockUser(string userId);
    Task<IEnumerable<SharedUserProfile>> GetUsersByRole(string role);
    /// <summary>
    /// The request and the reply are plain strings, and the target is addressed by both the
    /// connector service id and the connector id.
    /// </summary>
    Task<string> SendConnectorServiceRelayMessage(Guid connectorServiceId, Guid connectorId, string request);
  }
}
