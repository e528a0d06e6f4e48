/*
 * Collects operation-name strings as compile-time constants, grouped by comments into areas such
 * as authentication, execution handover, data store, administration, monitoring, branding,
 * application packages and portal features. There are no methods, instances or mutable state:
 * callers name a constant instead of repeating a literal, so each spelling is kept in one place.
 * Because the fields are const, the compiler copies each value into every assembly that uses it,
 * so an edited value reaches those assemblies only after they are rebuilt. Being constants, they
 * can also serve as switch case labels and attribute arguments, which static readonly fields
 * cannot.
 */
namespace ElbeRix.Flow.Communication
{
    /// <summary>
    /// Static with only const members, so it needs no construction or initialisation order, and a
    /// new operation is added as one more public const string. Identifiers and values do not follow
    /// one mechanical rule, so when tracing a call, search for the value text as well as the
    /// identifier.
    /// </summary>
    public static class ApiMethods {
        // Authentication
        public const string EXTERNAL_CREDENTIALS = "GetExternalCredentialsInfo";
        /// <summary>
        /// Three separate OpenID configuration values exist: this one,
        /// WorkflowAdminGetOpenIdConfiguration and BasicAdminGetOpenIdConfiguration. They are
        /// different strings, so one cannot stand in for another.
        /// </summary>
        public const string GET_OPENID_CONFIGURATION = "GetOpenIdConfiguration";
        public const string LOG_IN = "LogIn";
        public const string VALIDATE_SITTING = "ValidateSitting";
        public const string PING_SERVER = "PingServer";
        public const string LOG_IN_PRE_AUTHENTICATED = "LogInPreAuthenticated";
        /// <summary>
        /// The value writes Openid with a lower-case i, unlike OpenId in GetOpenIdConfiguration.
        /// Ordinal string equality in .NET is case-sensitive, so copy the value exactly rather than
        /// normalising its casing.
        /// </summary>
        public const string LOG_IN_WITH_OPEN_ID = "LogInWithOpenid";
        /// <summary>
        /// Keeps the same Openid casing as the value above, so the two differ only by the
        /// WithFlowCredentials suffix, and a search for LogInWithOpenid matches both.
        /// </summary>
        public const string LOG_IN_WITH_OPEN_ID_WITH_FLOW_CREDENTIALS = "LogInWithOpenidWithFlowCredentials";
        public const string TAKE_SESSION = "TakeSession";
        public const string RESTORE_SESSION = "RestoreSession";
        /// <summary>
        /// Unprefixed value, distinct from the MenuConfig-prefixed values in the Menu Configuration
        /// group such as MenuConfigGetMenuConfigurations.
        /// </summary>
        public const string MENU_CONFIGURATION_LIST = "GetMenuConfigurationList";
        public const string GET_LATEST_VERSION = "GetLatestVersion";

        // Server
        public const string SERVER_INFO = "GetServerInfo";

        // Machine
        public const string SERIALIZED_WORKFLOW = "GetSerializedWorkflow";

        // MessageActivity
        public const string SERIALIZED_TASKS = "GetSerializedTasks";
        /// <summary>
        /// The next value extends this one with a Finish prefix, so a search for HandoverExecution
        /// matches both.
        /// </summary>
        public const string HANDOVER_EXECUTION = "HandoverExecution";
        public const string FINISH_HANDOVER_EXECUTION = "FinishHandoverExecution";
        public const string START_PROCESS = "StartProcess";
        public const string AVAILABLE_EXECUTIONS = "GetAvailableExecutions";
        public const string GET_EXECUTION_GROUP_STATUS = "GetExecutionGroupStatus";
        /// <summary>
        /// The value capitalises Up as PickUpExecution, while the identifier writes PICKUP as one
        /// word, so search for the value text when tracing.
        /// </summary>
        public const string PICKUP_EXECUTION = "PickUpExecution";
        public const string JOIN_EXECUTION_TRACKS = "JoinExecutionTracks";

        // System
        public const string UPDATE_DEVICE_TOKEN = "UpdateDeviceToken";
        /// <summary>
        /// LogOut sits in the System group, apart from the LogIn values under Authentication, so
        /// log-in and log-out names are found in two places.
        /// </summary>
        public const string LOG_OUT = "LogOut";

        // Data store
        public const string EXECUTE_CONNECTOR_TASK = "ExecuteConnectorTask";
        /// <summary>
        /// GetTreasure and PutTreasure pair by name. GetSuitcaseTreasure in the Suitcases group is
        /// a separate value.
        /// </summary>
        public const string GET_TREASURE = "GetTreasure";
        public const string PUT_TREASURE = "PutTreasure";
        /// <summary>
        /// The identifier SEEDS drops the verb that its value GetSeeds carries.
        /// </summary>
        public const string SEEDS = "GetSeeds";

        // Log Points
        public const string REPORT_CHECKPOINT = "ReportCheckpoint";

        // User Options
        public const string GET_ROLE_TREES = "GetRoleTrees";
        public const string GET_PUBLIC_USER_INFORMATION = "GetPublicUserInformation";
        /// <summary>
        /// SetUserOptions has no matching get value anywhere in this class.
        /// </summary>
        public const string SET_USER_OPTIONS = "SetUserOptions";

        // Suitcases
        public const string GET_SUITCASES = "GetSuitcases";
        /// <summary>
        /// Distinct from GetTreasure in the Data store group; the Suitcase word in the value is
        /// what separates them.
        /// </summary>
        public const string GET_SUITCASE_TREASURE = "GetSuitcaseTreasure";
        public const string PACK_SUITCASE = "PackSuitcase";

        // Log Manager
        public const string REGISTER_LOGPOINT = "RegisterLogPoint";
        /// <summary>
        /// Start and end workflow events use two separate values, while log points use
        /// RegisterLogPoint. ReportCheckpoint under Log Points is a further distinct value.
        /// </summary>
        public const string REGISTER_STARTWORKFLOWEVENT = "RegisterStartWorkflowEvent";
        public const string REGISTER_ENDWORKFLOWEVENT = "RegisterEndWorkflowEvent";

        // Help Request 
        public const string HELP_REQUEST = "RequestHelp";
        /// <summary>
        /// A substring search for DeleteHelp matches this value, DeleteHelpOnSessionClose and also
        /// BasicAdminDeleteHelpRequest.
        /// </summary>
        public const string DELETE_HELP = "DeleteHelp";
        /// <summary>
        /// RequestHelp, DeleteHelp and this value carry no group prefix, unlike the help-request
        /// values in the Basic Admin group such as BasicAdminGetHelpRequests.
        /// </summary>
        public const string GET_EXECUTION_HELP_REQUEST_UPDATED_PROPERTIES =
            "GetExecutionHelpRequestUpdatedProperties";
        public const string DELETE_HELP_ON_SESSION_CLOSE = "DeleteHelpOnSessionClose";

        // Runtime API
        public const string RUNTIME_GET_APPLICATION_PACKAGE_ID = "GetApplicationPackageId";
        /// <summary>
        /// This value and the next differ in their middle word, not only in a suffix.
        /// </summary>
        public const string EXTERNAL_TOKEN_EXCHANGE_REQUEST = "ExternalTokenExchangeRequest";
        /// <summary>
        /// The value reads ExternalRefreshExchangeRequest, without the Token word the identifier
        /// carries, so a search for the identifier's words will not find the value.
        /// </summary>
        public const string EXTERNAL_TOKEN_REFRESH_REQUEST = "ExternalRefreshExchangeRequest";

        // Image
        public const string GET_ICON = "GetIcon";

        // Environment info
        public const string ENV_INFO_GET_SERVER_LICENSE_INFO = "EnvInfoGetServerLicenseInfo";

        // Designer operations
        public const string WORKFLOW_ADMIN_GET_SHARED_DESIGNER_WORKFLOW_HEADER =
            "WorkflowAdminGetSharedDesignerWorkflowHeader";

        /// <summary>
        /// Every value in the Designer operations group begins with WorkflowAdmin.
        /// GetServerObjects, GetServerObject and GetServerObjectFromVersionId differ only by a
        /// plural or a suffix, so pick by exact value.
        /// </summary>
        public const string WORKFLOW_ADMIN_GET_SERVER_OBJECTS = "WorkflowAdminGetServerObjects";

        public const string WORKFLOW_ADMIN_GET_SERVER_OBJECT = "WorkflowAdminGetServerObject";

        public const string WORKFLOW_ADMIN_GET_SERVER_OBJECT_FROM_VERSION_ID =
            "WorkflowAdminGetServerObjectFromVersionId";

        public const string WORKFLOW_ADMIN_SAVE_SERVER_OBJECT = "WorkflowAdminSaveServerObject";
        /// <summary>
        /// CreateServerObjectWithVersionData and CreateServerObjectVersion further down are
        /// different values despite their shared words.
        /// </summary>
        public const string WORKFLOW_ADMIN_CREATE_SERVER_OBJECT_WITH_VERSION_DATA =
            "WorkflowAdminCreateServerObjectWithVersionData";
        /// <summary>
        /// Plural UpdateServerObjects stands beside singular SaveServerObject; they are two
        /// separate values.
        /// </summary>
        public const string WORKFLOW_ADMIN_UPDATE_SERVER_OBJECTS = "WorkflowAdminUpdateServerObjects";

        /// <summary>
        /// GetAllVersions, GetSpecificVersion and GetServerObjectVersionData are three different
        /// read names, and GetServerObjectFromVersionId above is a fourth.
        /// </summary>
        public const string WORKFLOW_ADMIN_GET_ALL_VERSIONS = "WorkflowAdminGetAllVersions";

        public const string WORKFLOW_ADMIN_GET_SPECIFIC_VERSION = "WorkflowAdminGetSpecificVersion";

        public const string WORKFLOW_ADMIN_CREATE_SERVER_OBJECT_VERSION =
            "WorkflowAdminCreateServerObjectVersion";

        /// <summary>
        /// A search for SaveServerObjectVersionData finds only this value, while one for the
        /// shorter SaveServerObjectVersion also finds the MetaData value that follows.
        /// </summary>
        public const string WORKFLOW_ADMIN_SAVE_SERVER_OBJECT_VERSION_DATA =
            "WorkflowAdminSaveServerObjectVersionData";

        public const string WORKFLOW_ADMIN_SAVE_SERVER_OBJECT_VERSION_META_DATA =
            "WorkflowAdminSaveServerObjectVersionMetaData";

        public const string WORKFLOW_ADMIN_COMMIT_SERVER_OBJECT_VERSION =
    "WorkflowAdminCommitServerObjectVersion";

        public const string WORKFLOW_ADMIN_REVERT_SERVER_OBJECT_VERSION =
            "WorkflowAdminRevertServerObjectVersion";

        public const string WORKFLOW_ADMIN_GET_SERVER_OBJECT_VERSION_DATA =
            "WorkflowAdminGetServerObjectVersionData";

        /// <summary>
        /// A case-sensitive search for PublishServerObject does not match
        /// WorkflowAdminUnpublishServerObject, because there the p is lower case; a
        /// case-insensitive search matches both.
        /// </summary>
        public const string WORKFLOW_ADMIN_PUBLISH_SERVER_OBJECT =
            "WorkflowAdminPublishServerObject";

        public const string WORKFLOW_ADMIN_UNPUBLISH_SERVER_OBJECT =
            "WorkflowAdminUnpublishServerObject";

        /// <summary>
        /// GetConnectors and GetConnectorSpecies under WorkflowAdmin are separate from
        /// BasicAdminGetConnectorSpecies and ApplicationPackageGetConnectors.
        /// </summary>
        public const string WORKFLOW_ADMIN_GET_CONNECTORS = "WorkflowAdminGetConnectors";

        public const string WORKFLOW_ADMIN_GET_CONNECTOR_SPECIES = "WorkflowAdminGetConnectorSpecies";

        /// <summary>
        /// The value includes Designer, a word the identifier leaves out:
        /// WorkflowAdminGetDesignerRoleTress.
        /// </summary>
        public const string WORKFLOW_ADMIN_GET_ROLE_TRESS = "WorkflowAdminGetDesignerRoleTress";

        /// <summary>
        /// Plural WorkflowAdminGetEventConfigurations here, singular
        /// BasicAdminSetEventConfiguration in the Basic Admin group.
        /// </summary>
        public const string WORKFLOW_ADMIN_GET_EVENT_CONFIGURATIONS =
            "WorkflowAdminGetEventConfigurations";

        /// <summary>
        /// Server folder get, save and remove are separate from
        /// ApplicationPackageSaveApplicationPackageFolder and
        /// ApplicationPackageGetApplicationPackageFolders.
        /// </summary>
        public const string WORKFLOW_ADMIN_GET_SERVER_FOLDERS = "WorkflowAdminGetServerFolders";

        public const string WORKFLOW_ADMIN_SAVE_SERVER_FOLDER = "WorkflowAdminSaveServerFolder";

        public const string WORKFLOW_ADMIN_REMOVE_SERVER_FOLDER = "WorkflowAdminRemoveServerFolder";

        public const string WORKFLOW_ADMIN_GET_CUSTOM_PROPERTIES = "WorkflowAdminGetCustomProperties";

        /// <summary>
        /// Distinct from ExecuteConnectorTask in the Data store group; this value carries the
        /// WorkflowAdmin prefix and the AdHoc words.
        /// </summary>
        public const string WORKFLOW_ADMIN_EXECUTE_AD_HOC_CONNECTOR_TASK =
            "WorkflowAdminExecuteAdHocConnectorTask";

        public const string WORKFLOW_ADMIN_GET_USERS_BY_TYPE ="WorkflowAdminGetUsersByType";

        /// <summary>
        /// DistributeVersion is a prefix of DistributeVersionData, so a search for the shorter
        /// value finds both.
        /// </summary>
        public const string WORKFLOW_ADMIN_DISTRIBUTE_VERSION = "WorkflowAdminDistributeVersion";

        public const string WORKFLOW_ADMIN_DISTRIBUTE_VERSION_DATA =
    "WorkflowAdminDistributeVersionData";

        public const string WORKFLOW_ADMIN_GET_OPEN_ID_CONFIGURATION =
            "WorkflowAdminGetOpenIdConfiguration";

        /// <summary>
        /// Parallels GetApplicationPackageId under Runtime API, which has no WorkflowAdmin prefix;
        /// the two are different strings.
        /// </summary>
        public const string WORKFLOW_ADMIN_GET_APPLICATION_PACKAGE_ID =
            "WorkflowAdminGetApplicationPackageId";

        /// <summary>
        /// Singular get and save of a schedule configuration here, while
        /// BasicAdminGetScheduleConfigurations in the Basic Admin group is plural.
        /// </summary>
        public const string WORKFLOW_ADMIN_GET_SCHEDULE_CONFIGURATION =
            "WorkflowAdminGetScheduleConfiguration";

        public const string WORKFLOW_ADMIN_SAVE_SCHEDULE_CONFIGURATION =
            "WorkflowAdminSaveScheduleConfiguration";

        /// <summary>
        /// Differs from PortalExecutionRunMachineWorkflow in both prefix and wording: Flow here,
        /// Workflow there.
        /// </summary>
        public const string WORKFLOW_ADMIN_RUN_MACHINE_FLOW = "WorkflowAdminRunMachineFlow";

        // Workflows.API
        public const string WORKFLOW_SUBCRIPTION_CHECK_FLOW_VERSION_COMPATIBILITY =
            "WorkflowSubscriptionCheckFlowVersionCompatibility";

        /// <summary>
        /// The singular GetUpdate value is a prefix of this plural one, so a search for
        /// WorkflowSubscriptionGetUpdate matches both.
        /// </summary>
        public const string WORKFLOW_SUBCRIPTION_GET_UPDATES = "WorkflowSubscriptionGetUpdates";

        public const string WORKFLOW_SUBCRIPTION_GET_UPDATE = "WorkflowSubscriptionGetUpdate";

        /// <summary>
        /// Listed under Workflows.API, yet its value, like the next one, begins with WorkflowAdmin
        /// rather than WorkflowSubscription.
        /// </summary>
        public const string WORKFLOW_ADMIN_UPDATE_FLOW_SERVER_OBJECT_ADN_WORKFLOW_HEADER =
            "WorkflowAdminUpdateFlowServerObjectAndWorkflowHeader";

        public const string WORKFLOW_ADMIN_MIGRATE_CONNECTOR_SERVICE_TASK =
            "WorkflowAdminMigrateConnectorServiceTask";

        // Basic Admin
        public const string BASICADMIN_GET_USER_PROFILES_WITH_ROLES =
            "BasicAdminGetUserProfilesWithRoles";

        /// <summary>
        /// Every value in the Basic Admin group begins with BasicAdmin. BasicAdminGetUserProfiles
        /// is a prefix of BasicAdminGetUserProfilesWithRoles above.
        /// </summary>
        public const string BASICADMIN_GET_USER_PROFILES = "BasicAdminGetUserProfiles";

        public const string BASICADMIN_SAVE_USER_PROFILE = "BasicAdminSaveUserProfile";

        public const string BASICADMIN_DELETE_USER_PROFILE = "BasicAdminDeleteUserProfile";

        /// <summary>
        /// Role trees are fetched under several distinct values: unprefixed GetRoleTrees, this one,
        /// BasicAdminGetEnvironmentRoleTrees, ApplicationPackageGetRoleTrees and
        /// WorkflowAdminGetDesignerRoleTress.
        /// </summary>
        public const string BASICADMIN_GET_ROLE_TREES = "BasicAdminGetRoleTrees";

        /// <summary>
        /// The value adds All and writes Roles where the identifier says ROLE_TREES.
        /// PortalUsersAccessGetAllRolesTreesDividedIntoSections shares the same tail.
        /// </summary>
        public const string BASICADMIN_GET_ROLE_TREES_DIVIDED_INTO_SECTIONS =
            "BasicAdminGetAllRolesTreesDividedIntoSections";

        public const string BASICADMIN_SAVE_ROLE_TREE = "BasicAdminSaveRoleTree";

        public const string BASICADMIN_GET_CONNECTOR_CONFIGURATIONS =
            "BasicAdminGetConnectorConfigurations";

        public const string BASICADMIN_SAVE_CONNECTOR_CONFIGURATION =
            "BasicAdminSaveConnectorConfiguration";

        public const string BASICADMIN_DELETE_CONNECTOR_CONFIGURATION =
            "BasicAdminDeleteConnectorConfiguration";

        public const string BASICADMIN_UNREGISTER_CONNECTOR_SERVICE =
            "BasicAdminUnregisterConnectorService";

        public const string BASICADMIN_DELETE_ROLE_TREE = "BasicAdminDeleteRoleTree";

        public const string BASICADMIN_SET_ROLES = "BasicAdminSetRoles";

        public const string BASICADMIN_GET_USER_ROLES = "BasicAdminGetUserRoles";

        public const string BASICADMIN_GET_CUSTOM_PROPERTIES = "BasicAdminGetCustomProperties";

        /// <summary>
        /// Custom properties come in two sets with mixed plurality: GetCustomProperties,
        /// SaveCustomProperty and DeleteCustomProperty, then GetCustomUserProperties,
        /// SaveCustomUserProperties and DeleteCustomUserProperty.
        /// </summary>
        public const string BASICADMIN_GET_CUSTOM_USER_PROPERTIES =
            "BasicAdminGetCustomUserProperties";

        public const string BASICADMIN_SAVE_CUSTOM_PROPERTY = "BasicAdminSaveCustomProperty";

        public const string BASICADMIN_SAVE_CUSTOM_USER_PROPERTIES =
            "BasicAdminSaveCustomUserProperties";

        public const string BASICADMIN_DELETE_CUSTOM_PROPERTY = "BasicAdminDeleteCustomProperty";

        public const string BASICADMIN_DELETE_CUSTOM_USER_PROPERTY =
            "BasicAdminDeleteCustomUserProperty";

        public const string BASICADMIN_GET_CONNECTOR_SPECIES = "BasicAdminGetConnectorSpecies";

        public const string BASICADMIN_GET_CONNECTOR_SERVICE = "BasicAdminGetConnectorService";

        public const string BASICADMIN_PING_CONNECTOR_SERVICE = "BasicAdminPingConnectorService";

        public const string BASICADMIN_TEST_CONNECTOR_CREDENTIALS =
            "BasicAdminTestConnectorCredentials";

        /// <summary>
        /// The value ends in ConfigurationUI, a word the identifier omits.
        /// </summary>
        public const string BASICADMIN_GET_CONNECTOR_TASK_UI =
            "BasicAdminGetConnectorTaskConfigurationUI";

        public const string BASICADMIN_GET_CONNECTOR_MANAGEMENT_UI =
            "BasicAdminGetConnectorManagementUI";

        public const string BASICADMIN_GET_CONNECTOR_SERVICE_OPERATION_METADATA =
            "BasicAdminGetConnectorServiceOperationMetadata";

        /// <summary>
        /// The identifier says GET, but the value says Send:
        /// BasicAdminSendConnectorServiceRelayMessage.
        /// </summary>
        public const string BASICADMIN_GET_CONNECTOR_SEND_RELAY_MESSAGE =
            "BasicAdminSendConnectorServiceRelayMessage";

        public const string BASICADMIN_GET_LANGUAGES = "BasicAdminGetLanguages";

        public const string BASICADMIN_SAVE_LANGUAGE = "BasicAdminSaveLanguage";

        public const string BASICADMIN_REMOVE_LANGUAGE = "BasicAdminRemoveLanguage";

        /// <summary>
        /// The value ends in UserSettings, not UserConfigurations, matching the wording of the two
        /// connector user-settings values that follow.
        /// </summary>
        public const string BASICADMIN_GET_PROFILE_CONNECTORS_USER_CONFIGURATIONS =
            "BasicAdminGetProfileConnectorsUserSettings";

        public const string BASICADMIN_GET_CONNECTOR_USER_SETTINGS =
            "BasicAdminGetConnectorUserSettings";

        public const string BASICADMIN_SAVE_CONNECTOR_USER_SETTINGS =
            "BasicAdminSaveConnectorUserSettings";

        public const string BASICADMIN_GET_USER_GROUPS = "BasicAdminGetUserGroups";

        public const string BASICADMIN_SET_EVENTCONFIGURATION =
            "BasicAdminSetEventConfiguration";

        /// <summary>
        /// These help-request values are separate from the unprefixed RequestHelp and DeleteHelp in
        /// the Help Request group.
        /// </summary>
        public const string BASICADMIN_GET_HELP_REQUESTS = "BasicAdminGetHelpRequests";

        public const string BASICADMIN_SAVE_HELP_REQUEST = "BasicAdminSaveHelpRequest";

        public const string BASICADMIN_DELETE_HELP_REQUEST = "BasicAdminDeleteHelpRequest";

        public const string BASICADMIN_TAKE_OVER_HELP_REQUEST = "BasicAdminTakeOverHelpRequest";

        public const string BASICADMIN_SET_HELP_REQUEST_IN_PROGRESS =
            "BasicAdminSetHelpRequestInProgress";

        /// <summary>
        /// Directory settings come as get and save pairs for AdSync, AdLdap and AdAzure. SyncAd
        /// stands alone, and AdSynchronizationEvent under Scheduled Events is a separate,
        /// unprefixed value.
        /// </summary>
        public const string BASICADMIN_GET_ADSYNC_CONFIGS = "BasicAdminGetAdSyncConfigs";

        public const string BASICADMIN_SAVE_ADSYNC_CONFIGS = "BasicAdminSaveAdSyncConfigs";

        public const string BASICADMIN_SYNC_AD = "BasicAdminSyncAd";

        public const string BASICADMIN_GET_ADLDAP_CONFIG = "BasicAdminGetAdLdapConfig";

        public const string BASICADMIN_SAVE_ADLDAP_CONFIG = "BasicAdminSaveAdLdapConfig";

        public const string BASICADMIN_GET_ADAZURE_CONFIG = "BasicAdminGetAdAzureConfig";

        public const string BASICADMIN_SAVE_ADAZURE_CONFIG = "BasicAdminSaveAdAzureConfig";

        public const string BASICADMIN_GET_DEVICES = "BasicAdminGetDevices";

        /// <summary>
        /// BasicAdminGetDevices is a prefix of this value, so a search for the shorter one matches
        /// both.
        /// </summary>
        public const string BASICADMIN_GET_DEVICES_BY_USER_ID = "BasicAdminGetDevicesByUserId";

        public const string BASICADMIN_SAVE_DEVICE = "BasicAdminSaveDevice";

        public const string BASICADMIN_IS_DEVICE_MANAGEMENT_ENABLED =
            "BasicAdminIsDeviceManagementEnabled";

        public const string BASICADMIN_AD_GET_DIRECTORY_GROUPS = "BasicAdminAdGetDirectoryGroups";

        public const string BASICADMIN_GET_ADMIN_DISPLAY_SETTINGS =
            "BasicAdminGetAdminDisplaySettings";

        public const string BASICADMIN_GET_EXTERNAL_PROVIDERS = "BasicAdminGetExternalProviders";

        public const string BASICADMIN_POST_EXTERNAL_PROVIDER = "BasicAdminPostExternalProvider";

        public const string BASICADMIN_DELETE_EXTERNAL_PROVIDER =
            "BasicAdminDeleteExternalProvider";

        public const string BASICADMIN_GET_SCHEDULE_CONFIGURATIONS =
            "BasicAdminGetScheduleConfigurations";

        /// <summary>
        /// The identifiers put OPENID before the verb while the values put it after, as in
        /// BasicAdminGetOpenIdConfiguration.
        /// </summary>
        public const string BASICADMIN_OPENID_GET_CONFIGURATION =
            "BasicAdminGetOpenIdConfiguration";

        public const string BASICADMIN_OPENID_SAVE_CONFIGURATION =
            "BasicAdminSaveOpenIdConfiguration";

        public const string BASICADMIN_OPENID_DELETE_CONFIGURATION =
            "BasicAdminDeleteOpenIdConfiguration";

        public const string BASICADMIN_GET_ENVIRONMENT_ROLE_TREES =
            "BasicAdminGetEnvironmentRoleTrees";

        public const string BASICADMIN_GET_LOCKED_OUT_INFO = "BasicAdminGetLockedOutInfo";

        public const string BASICADMIN_UNLOCK_USER = "BasicAdminUnlockUser";

        /// <summary>
        /// Differs from WorkflowAdminGetUsersByType in both prefix and last word.
        /// </summary>
        public const string BASICADMIN_GET_USERS_BY_ROLE = "BasicAdminGetUsersByRole";

        // Menu Configuration
        public const string MENU_CONFIG_GET_MENU_CONFIGURATION = "MenuConfigGetMenuConfiguration";

        /// <summary>
        /// MenuConfigGetMenuConfiguration is a prefix of this plural value, so a search for the
        /// singular matches both.
        /// </summary>
        public const string MENU_CONFIG_GET_MENU_CONFIGURATIONS =
            "MenuConfigGetMenuConfigurations";

        public const string MENU_CONFIG_SAVE_MENU_CONFIGURATION =
            "MenuConfigSaveMenuConfiguration";

        public const string MENU_CONFIG_REMOVE_MENU_CONFIGURATION =
            "MenuConfigRemoveMenuConfiguration";

        // Monitoring
        public const string MONITORING_GET_TASKS = "MonitoringGetTasks";

        /// <summary>
        /// MonitoringGetTasks is a prefix of the filtered variant below, but not of
        /// MonitoringGetPagedTasks.
        /// </summary>
        public const string MONITORING_GET_PAGED_TASKS = "MonitoringGetPagedTasks";

        /// <summary>
        /// The value shortens Properties to Props: MonitoringGetTasksFilteredByPublicProps.
        /// </summary>
        public const string MONITORING_GET_TASKS_FILTERED_BY_PUBLIC_PROPERTIES =
            "MonitoringGetTasksFilteredByPublicProps";

        /// <summary>
        /// PortalMonitoringIsSelectedUserAllowed in the Portal monitoring group is a different
        /// value with different wording.
        /// </summary>
        public const string MONITORING_IS_USER_ALLOWED_FOR_TASK = "MonitoringIsUserAllowedForTask";

        public const string MONITORING_REASSIGN_TASK = "MonitoringReassignTask";

        public const string MONITORING_GET_TASK_DETAILS = "MonitoringGetTaskDetails";

        public const string MONITORING_REMOVE_TASK = "MonitoringRemoveTask";

        /// <summary>
        /// Monitoring appears twice in each of these values.
        /// PortalMonitoringGetMonitoringApplicationInstances is the portal-group counterpart of the
        /// next one.
        /// </summary>
        public const string MONITORING_GET_MONITORING_APPLICATIONS =
            "MonitoringGetMonitoringApplications";

        public const string MONITORING_GET_MONITORING_APPLICATION_INSTANCES =
            "MonitoringGetMonitoringApplicationInstances";

        public const string MONITORING_GET_CONCURRENT_SESSIONS =
            "MonitoringGetConcurrentSessions";

        /// <summary>
        /// Sits under the Monitoring comment but is prefixed Environment. Spelling varies: this
        /// value, whose identifier says LICENCE, and EnvironmentGetLicenseUsageRights use License,
        /// while the info, files and update values use Licence, so copy each as written.
        /// </summary>
        public const string ENVIRONMENT_CHECK_LICENCE = "EnvironmentCheckLicense";

        public const string ENVIRONMENT_GET_LICENCE_INFO = "EnvironmentGetLicenceInfo";

        public const string ENVIRONMENT_GET_LICENCE_FILES = "EnvironmentGetLicenceFiles";

        public const string ENVIRONMENT_UPDATE_LICENCE_FILE = "EnvironmentUpdateLicenceFile";

        public const string ENVIRONMENT_GET_LICENSE_USAGE_RIGHTS =
            "EnvironmentGetLicenseUsageRights";

        public const string ENVIRONMENT_GET_FLOW_HOME_INFO = "EnvironmentGetFlowHomeInfo";

        // Branding
        public const string BRANDING_DELETE_LOGO = "BrandingDeleteLogo";

        /// <summary>
        /// Logos have get, get-content, save and delete values. Themes have plural get, save,
        /// delete, activate and get-active values.
        /// </summary>
        public const string BRANDING_DELETE_THEME = "BrandingDeleteTheme";

        public const string BRANDING_GET_LOGO = "BrandingGetLogo";

        /// <summary>
        /// BrandingGetLogo is a prefix of this value, so a search for the shorter one matches both.
        /// </summary>
        public const string BRANDING_GET_LOGO_CONTENT = "BrandingGetLogoContent";

        public const string BRANDING_GET_THEMES = "BrandingGetThemes";

        public const string BRANDING_SAVE_LOGO = "BrandingSaveLogo";

        public const string BRANDING_SAVE_THEME = "BrandingSaveTheme";

        public const string BRANDING_ACTIVATE_THEME = "BrandingActivateTheme";

        public const string BRANDING_GET_ACTIVE_THEME = "BrandingGetActiveTheme";

        // Application package
        public const string APPLICATION_PACKAGE_GET_BASIC_COLLECTION =
            "ApplicationPackageGetBasicCollection";

        /// <summary>
        /// Values in this group begin with ApplicationPackage, except MenuIsApplicationPackage,
        /// which begins with Menu.
        /// </summary>
        public const string APPLICATION_PACKAGE_GET_CONNECTORS =
            "ApplicationPackageGetConnectors";


        public const string APPLICATION_PACKAGE_GET_PORTAL_TABS = "ApplicationPackageGetPortalTabs";

        public const string APPLICATION_PACKAGE_GET_CONFIGURATION =
            "ApplicationPackageGetConfiguration";

        public const string APPLICATION_PACKAGE_REMOVE = "ApplicationPackageRemove";

        public const string APPLICATION_PACKAGE_SAVE_BASIC = "ApplicationPackageSaveBasic";

        public const string APPLICATION_PACKAGE_SAVE_ROLE_GROUPS =
            "ApplicationPackageSaveRoleGroups";

        public const string APPLICATION_PACKAGE_SAVE_PROPERTIES =
            "ApplicationPackageSaveProperties";

        public const string APPLICATION_PACKAGE_SAVE_PORTALTABS =
            "ApplicationPackageSavePortalTabs";

        public const string APPLICATION_PACKAGE_EXPORT = "ApplicationPackageExport";

        public const string APPLICATION_PACKAGE_IMPORT = "ApplicationPackageImport";

        public const string APPLICATION_PACKAGE_SAVE_CONNECTORS =
            "ApplicationPackageSaveConnectors";

        public const string APPLICATION_PACKAGE_GET_USER_DETAILS =
            "ApplicationPackageGetUserDetails";

        public const string APPLICATION_PACKAGE_SAVE_USER_DETAILS =
            "ApplicationPackageSaveUserDetails";

        public const string APPLICATION_PACKAGE_GET_ROLE_TREES =
            "ApplicationPackageGetRoleTrees";

        public const string MENU_IS_APPLICATION_PACKAGE = "MenuIsApplicationPackage";

        /// <summary>
        /// GetByFolderId and GetBasicByFolderId differ only by the Basic word, as
        /// GetBasicCollection and SaveBasic do elsewhere in this group.
        /// </summary>
        public const string APPLICATION_PACKAGE_GET_BY_FOLDER_ID =
            "ApplicationPackageGetByFolderId";

        public const string APPLICATION_PACKAGE_GET_BASIC_BY_FOLDER_ID =
            "ApplicationPackageGetBasicByFolderId";

        public const string APPLICATION_PACKAGE_GET_CUSTOM_PROPERTIES =
            "ApplicationPackageGetCustomProperties";

        public const string APPLICATION_PACKAGE_SET_LOCK_STATUS = "ApplicationPackageSetLockStatus";

        public const string APPLICATION_PACKAGE_SAVE_APPLICATION_PACKAGE_FOLDER =
            "ApplicationPackageSaveApplicationPackageFolder";

        public const string APPLICATION_PACKAGE_GET_APPLICATION_PACKAGE_FOLDERS =
            "ApplicationPackageGetApplicationPackageFolders";

        // Scheduled Events
        public const string TASK_ARCHIVE_DATASOURCE = "ArchiveDataSource";

        /// <summary>
        /// Scheduled Events values carry no group prefix: ArchiveDataSource, ProcessEvent,
        /// AdSynchronizationEvent and WorkflowSchedular.
        /// </summary>
        public const string PROCESS_EVENT = "ProcessEvent";

        public const string AD_SYNCHRONIZATION_EVENT = "AdSynchronizationEvent";

        public const string WORKFLOW_SCHEDULAR = "WorkflowSchedular";

        // Configuration
        public const string CONFIGURATION_GET_SERVER_CONFIGURATION =
            "ConfigurationGetServerConfiguration";

        // Connector metadata
        public const string CONNECTOR_METADATA_GET_ROOT_NODES = "ConnectorMetadataGetRootNodes";

        /// <summary>
        /// Four ConnectorMetadata values, none a prefix of another.
        /// BasicAdminGetConnectorServiceOperationMetadata is a separate operation-metadata value.
        /// </summary>
        public const string CONNECTOR_METADATA_GET_CHILD_NODES = "ConnectorMetadataGetChildNodes";

        public const string CONNECTOR_METADATA_GET_OPERATIONS = "ConnectorMetadataGetOperations";

        public const string CONNECTOR_METADATA_GET_PARAMETERS = "ConnectorMetadataGetParameters";

        // Connector compiler
        public const string CONNECTOR_GENERATOR_GENERATE_AND_INSTALL_REST_CONNECTOR =
            "ConnectorGeneratorGenerateAndInstallRestConnector";

        /// <summary>
        /// The group comment says compiler, but each value in it begins with ConnectorGenerator.
        /// </summary>
        public const string CONNECTOR_GENERATOR_COMPILE_PROJECT =
            "ConnectorGeneratorCompileProject";

        public const string CONNECTOR_GENERATOR_GENERATE_AND_INSTALL_WEB_SERVICE_CONNECTOR =
            "ConnectorGeneratorGenerateAndInstallWebServiceConnector";
        
        // Portal monitoring
        public const string PORTAL_MONITORING_GET_APPLICATION_INSTANCE_HEADER =
            "PortalMonitoringGetApplicationInstanceHeader";

        /// <summary>
        /// Every Portal monitoring value begins with PortalMonitoring. Several mirror Monitoring
        /// values, such as PortalMonitoringReassignTask beside MonitoringReassignTask.
        /// </summary>
        public const string PORTAL_MONITORING_GET_APPLICATION_TASKS =
            "PortalMonitoringGetApplicationTasks";

        public const string PORTAL_MONITORING_GET_APPLICATIONS =
            "PortalMonitoringGetApplications";

        public const string PORTAL_MONITORING_GET_LOGINS_FOR_REASSIGNING =
            "PortalMonitoringGetLoginsForReassigning";

        public const string PORTAL_MONITORING_GET_MONITORING_APPLICATION_INSTANCES =
            "PortalMonitoringGetMonitoringApplicationInstances";

        public const string PORTAL_MONITORING_IS_SELECTED_USER_ALLOWED =
            "PortalMonitoringIsSelectedUserAllowed";

        public const string PORTAL_MONITORING_REASSIGN_TASK =
            "PortalMonitoringReassignTask";

        public const string PORTAL_MONITORING_REMOVE_TASK =
            "PortalMonitoringRemoveTask";

        // Portal users access
        public const string PORTAL_USERS_ACCESS_GET_ROLES =
            "PortalUsersAccessGetRoles";

        public const string PORTAL_USERS_ACCESS_GET_USER_LOGINS =
            "PortalUsersAccessGetUserLogins";

        public const string PORTAL_USERS_ACCESS_GET_ALL_ROLES_TREES_DIVIDED_INTO_SECTIONS =
            "PortalUsersAccessGetAllRolesTreesDividedIntoSections";

        // Portal connectors
        public const string PORTAL_CONNECTORS_GET_DATABASE_CONNECTORS =
            "PortalConnectorsGetDatabaseConnectors";

        public const string PORTAL_CONNECTORS_GET_DATABASE_CONNECTOR_BY_NAME =
           "PortalConnectorsGetDatabaseConnectorByName";

        // Portal workflow
        public const string PORTAL_WORKFLOW_GET_RUNNABLE_WORKFLOW_ITEMS =
            "PortalWorkflowGetRunnableWorkflowItems";

        public const string PORTAL_WORKFLOW_GET_MACHINE_WORKFLOW_ITEMS =
            "PortalWorkflowGetMachineWorkflowItems";

        public const string PORTAL_WORKFLOW_GET_ALL_WORKFLOW_ITEMS =
            "PortalWorkflowGetAllWorkflowItems";

        public const string PORTAL_WORKFLOW_GET_ALL_INBOX_ITEMS =
            "PortalWorkflowGetAllInboxItems";

        public const string PORTAL_WORKFLOW_GET_WORKFLOW_ITEMS_BY_PARAMETER =
            "PortalWorkflowGetWorkflowItemsByParameter";

        // Portal execution
        public const string PORTAL_EXECUTION_RUN_WORKFLOW =
            "PortalExecutionRunWorkflow";

        /// <summary>
        /// A search for PortalExecutionRunWorkflow matches the table, transient-user and
        /// table-and-record variants, but not PortalExecutionRunMachineWorkflow.
        /// </summary>
        public const string PORTAL_EXECUTION_RUN_WORKFLOW_WITH_TABLE_PARAM =
            "PortalExecutionRunWorkflowWithTableParam";

        public const string PORTAL_EXECUTION_RUN_WORKFLOW_WITH_TRANSIENT_USER =
            "PortalExecutionRunWorkflowWithTransientUser";

        public const string PORTAL_EXECUTION_RUN_WORKFLOW_WITH_TABLE_AND_RECORD_PARAMS =
            "PortalExecutionRunWorkflowWithTableAndRecordParams";

        public const string PORTAL_EXECUTION_RUN_MACHINE_WORKFLOW =
            "PortalExecutionRunMachineWorkflow";

        public const string PORTAL_EXECUTION_CREATE_SERVER_OBJECT =
            "PortalExecutionCreateServerObject";

        // Portal data source
        public const string PORTAL_DATA_SOURCE_GET_DATA_SOURCE_WORKFLOW_CONFIG =
            "PortalDataSourceGetDataSourceWorkflowConfig";

        /// <summary>
        /// Data source values begin with PortalDataSourceGet. GetWorkflowData is a prefix of
        /// GetWorkflowDataFieldNames, but not of GetWorkflowBinaryData.
        /// </summary>
        public const string PORTAL_DATA_SOURCE_GET_DATA_SOURCE_WORKFLOW_ITEMS =
            "PortalDataSourceGetDataSourceWorkflowItems";

        public const string PORTAL_DATA_SOURCE_GET_DATA_SOURCE_WORKFLOW_LIST =
            "PortalDataSourceGetDataSourceWorkflowList";

        public const string PORTAL_DATA_SOURCE_GET_WORKFLOW_DATA =
            "PortalDataSourceGetWorkflowData";

        public const string PORTAL_DATA_SOURCE_GET_WORKFLOW_BINARY_DATA =
            "PortalDataSourceGetWorkflowBinaryData";

        public const string PORTAL_DATA_SOURCE_GET_WORKFLOW_DATA_FIELD_NAMES =
            "PortalDataSourceGetWorkflowDataFieldNames";

        // Flow Environment
        public const string PORTAL_FLOW_ENVIRONMENT_GET_PORTAL_MENUS =
            "PortalFlowEnvironmentGetPortalMenus";

        // Configuration info
        public const string COMPONENT_INSTALLATION_UPDATE_PORTAL_INFO =
            "ComponentInstallationUpdatePortalInfo";

        /// <summary>
        /// ComponentInstallationUpdatePortalInfo is not a prefix of this value, because Info
        /// follows Portal directly there.
        /// </summary>
        public const string COMPONENT_INSTALLATION_UPDATE_PORTAL2_INFO =
            "ComponentInstallationUpdatePortal2Info";

        public const string COMPONENT_INSTALLATION_UPDATE_WEB_CLIENT_INFO =
            "ComponentInstallationUpdateWebClientInfo";
    }
}
