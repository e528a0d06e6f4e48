/*
 * Declares the administration operations that a server exposes for a session type TSession chosen
 * by the implementer. They cover user profiles, role trees, connector configurations and user
 * settings, external providers, custom properties, directory sync settings, devices, OpenID
 * configurations and help requests. Every save, delete, set and sync member returns
 * FlowServerResponse<bool?>, so callers must handle a null value as well as true and false. Most
 * members also take the caller's TimeMeasurement, but the device, OpenID and help request writes
 * do not.
 */
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.Communication.DC.Administration;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Communication.Interfaces
{
	/// <summary>
	/// Each implementation picks its own TSession representation, and inheriting IFlowServerGateway
	/// places these operations under that gateway contract.
	/// </summary>
	public interface IBasicAdminServer<TSession> : IFlowServerGateway
	{
		FlowServerResponse<IEnumerable<SharedUserProfile>> GetUserProfiles(TSession session, TimeMeasurement timeMeasurement);

		FlowServerResponse<IEnumerable<SharedFlowServerObjectScheduleConfiguration>> GetScheduleConfigurations(TSession session
			, TimeMeasurement timeMeasurement);

		/// <summary>
		/// Saves a whole SharedUserProfile. DeleteUserProfile also takes the whole object rather
		/// than a key.
		/// </summary>
		FlowServerResponse<bool?> SaveUserProfile(TSession sittingKey, SharedUserProfile profile, TimeMeasurement timeMeasurement);

		FlowServerResponse<IEnumerable<SharedRoleTree>> GetRoleTrees(TSession session, TimeMeasurement timeMeasurement);

		/// <summary>
		/// Unlike most members here, the sync source comes before the session. GetAdSyncConfigs,
		/// SaveAdSyncConfigs and SyncAd use the same leading SharedSyncSource.
		/// </summary>
		FlowServerResponse<IEnumerable<SharedActiveDirectoryGroups>> GetActiveDirectoryGroups(SharedSyncSource sharedSyncSource, TSession session, TimeMeasurement timeMeasurement);

		FlowServerResponse<SharedAdminContentDisplaySettings> GetAdminContentDisplaySettingsGroups(TSession session, TimeMeasurement timeMeasurement);

		FlowServerResponse<bool?> SaveRoleTree(TSession sittingKey, SharedRoleTree tree, TimeMeasurement timeMeasurement);

		FlowServerResponse<List<SharedConnectorConfiguration>> GetConnectorConfigurations(TSession sittingKey, TimeMeasurement timeMeasurement);
		
		FlowServerResponse<bool?> SaveConnectorConfiguration(TSession sittingKey, SharedConnectorConfiguration connectorConfiguration, TimeMeasurement timeMeasurement);
		
		FlowServerResponse<bool?> DeleteConnectorConfiguration(TSession sittingKey, SharedConnectorConfiguration sharedConnectorConfiguration, TimeMeasurement timeMeasurement);
		
		FlowServerResponse<bool?> DeleteUserProfile(TSession sittingKey, SharedUserProfile sharedUserProfile, TimeMeasurement timeMeasurement);
		
		FlowServerResponse<bool?> DeleteRoleTree(TSession sittingKey, SharedRoleTree sharedRoleTree, TimeMeasurement timeMeasurement);
		
		FlowServerResponse<bool?> DeleteExternalProvider(TSession sittingKey, SharedExternalProvider sharedExternalProvider, TimeMeasurement timeMeasurement);

		/// <summary>
		/// Assigns a set of roles to the profile named by the string. GetUserRoles reads roles by
		/// login instead, so the two members key on different string parameters.
		/// </summary>
		FlowServerResponse<bool?> SetRoles(TSession sittingKey, string profile, IEnumerable<SharedRole> roles, TimeMeasurement timeMeasurement);

		FlowServerResponse<IEnumerable<SharedRole>> GetUserRoles(TSession sittingKey, string login, TimeMeasurement timeMeasurement);
		
		FlowServerResponse<IEnumerable<SharedExternalProvider>> GetExternalProviders(TSession sittingKey, TimeMeasurement timeMeasurement);

		/// <summary>
		/// The TimeMeasurement comes before the provider here, which is the reverse of
		/// SaveUserProfile and SaveRoleTree. Positional callers must follow this order.
		/// </summary>
		FlowServerResponse<bool?> SaveExternalProvider(TSession sittingKey, TimeMeasurement timeMeasurement, SharedExternalProvider sharedExternalProvider);
		
		FlowServerResponse<List<string>> GetUserGroups(TSession sittingKey, TimeMeasurement timeMeasurement);

		FlowServerResponse<List<SharedCustomProperty>> GetCustomProperties(TSession sittingKey, TimeMeasurement timeMeasurement);

		/// <summary>
		/// Custom user properties are read per login and saved as a list. Deleting one needs both
		/// the property name and the login.
		/// </summary>
		FlowServerResponse<List<SharedCustomUserProperty>> GetCustomUserProperties(TSession sittingKey, string login, TimeMeasurement timeMeasurement);

		FlowServerResponse<bool?> SaveCustomProperty(TSession sittingKey, SharedCustomProperty property, TimeMeasurement timeMeasurement);

		FlowServerResponse<bool?> SaveCustomUserProperties(TSession sittingKey, List<SharedCustomUserProperty> properties, TimeMeasurement timeMeasurement);

		/// <summary>
		/// Custom properties are removed by name rather than by passing the object, unlike the
		/// profile, role tree and connector deletes.
		/// </summary>
		FlowServerResponse<bool?> DeleteCustomProperty(TSession sittingKey, string name, TimeMeasurement timeMeasurement);

		FlowServerResponse<bool?> DeleteCustomUserProperty(TSession sittingKey, string name, string login, TimeMeasurement timeMeasurement);

		FlowServerResponse<List<SharedConnectorSpecies>> GetConnectorSpecies(TSession sittingKey, TimeMeasurement timeMeasurement);

		FlowServerResponse<List<SharedConnectorUserSettings>> GetConnectorUserSettings(TSession sittingKey, string login, TimeMeasurement timeMeasurement);

		FlowServerResponse<bool?> SaveConnectorUserSettings(TSession sittingKey, List<SharedConnectorUserSettings> connectorUserSettings, TimeMeasurement measure);
		
		FlowServerResponse<bool?> SetEventConfiguration(TSession sittingKey, SharedEventConfiguration config, TimeMeasurement measure);
		
		FlowServerResponse<List<SharedHelpRequest>> GetHelpRequests(TSession sittingKey, TimeMeasurement measure);

		FlowServerResponse<List<SharedAdSyncConfig>> GetAdSyncConfigs(SharedSyncSource syncSource, TSession sittingKey, TimeMeasurement measure);
		
		FlowServerResponse<bool?> SaveAdSyncConfigs(SharedSyncSource sharedSyncSource, TSession sittingKey, IEnumerable<SharedAdSyncConfig> configs, TimeMeasurement measure);
		/// <summary>
		/// Takes only the sync source and the session, with no configuration payload. Whatever it
		/// syncs from has to be set up through the other sync and directory members.
		/// </summary>
		FlowServerResponse<bool?> SyncAd(SharedSyncSource sharedSyncSource, TSession sittingKey, TimeMeasurement measure);
		
		/// <summary>
		/// LDAP and Azure each have a get and save pair that carries a single configuration object,
		/// not a list.
		/// </summary>
		FlowServerResponse<bool?> SaveAdLdapConfig(TSession sittingKey, SharedAdLdapConfig sharedAdLdapConfig, TimeMeasurement measure);
		
		FlowServerResponse<bool?> SaveAdAzureConfig(TSession sittingKey, SharedAdAzureConfig sharedAdAzureConfig, TimeMeasurement measure);
		
		FlowServerResponse<SharedAdLdapConfig> GetAdLdapConfig(TSession sittingKey, TimeMeasurement measure);
		
		FlowServerResponse<SharedAdAzureConfig> GetAdAzureConfig(TSession sittingKey, TimeMeasurement measure);
		
		FlowServerResponse<List<SharedDevice>> GetDevices(TSession sittingKey, TimeMeasurement measure);

		/// <summary>
		/// Returns SharedDeviceSitting items for a user id, which is a different element type from
		/// the SharedDevice list returned by GetDevices.
		/// </summary>
		FlowServerResponse<List<SharedDeviceSitting>> GetDevicesByUserId(TSession sittingKey, string userId, TimeMeasurement measure);

		/// <summary>
		/// SaveDevice and IsDeviceManagementEnabled take no TimeMeasurement.
		/// </summary>
		FlowServerResponse<bool?> SaveDevice(TSession sittingKey, SharedDevice device);

		FlowServerResponse<bool?> IsDeviceManagementEnabled(TSession sittingKey);

		FlowServerResponse<List<SharedOpenIdConfiguration>> GetOpenIdConfigurations(TSession sittingKey, TimeMeasurement measure);

		/// <summary>
		/// The OpenID and help request writes put the data argument before the session and take no
		/// TimeMeasurement.
		/// </summary>
		FlowServerResponse<bool?> SaveOpenIdConfiguration(SharedOpenIdConfiguration openIdConfiguration, TSession sittingKey);

		FlowServerResponse<bool?> SaveHelpRequest(SharedHelpRequest sharedHelpRequest, TSession sittingKey);

		FlowServerResponse<bool?> DeleteHelpRequest(SharedHelpRequest sharedHelpRequest, TSession sittingKey);

		FlowServerResponse<bool?> TakeOverHelpRequest(SharedHelpRequest sharedHelpRequest, TSession sittingKey);

		FlowServerResponse<bool?> SetHelpRequestInProgress(SharedHelpRequest sharedHelpRequest, TSession sittingKey);

        /// <summary>
        /// OpenID configurations are deleted by Guid, although they are saved as whole objects.
        /// </summary>
        FlowServerResponse<bool?> DeleteOpenIdConfiguration(System.Guid configurationId, TSession sittingKey);

        /// <summary>
        /// Has the same return type as GetRoleTrees but is a separate member, so callers must pick
        /// the one they need.
        /// </summary>
        FlowServerResponse<IEnumerable<SharedRoleTree>> GetEnvironmentRoleTrees(TSession sittingKey, TimeMeasurement measurement);
    }
}
