/*
 * Defines the fixed operation-name strings for communication as public fields of one static class,
 * so code can use a field name instead of repeating the literal. The class has no behavior and
 * depends on nothing else. Related entries are grouped by the leading word of their value, such as
 * WorkflowAdmin, BasicAdmin, Monitoring, Branding or ApplicationPackage. Most entries are const,
 * and the compiler copies a const value into every caller at build time, so a changed value
 * reaches other assemblies only after they are rebuilt. The few static entries are read at run
 * time instead.
 */
namespace ElbeRix.Flow.Communication
{
  /// <summary>
  /// Static, so it cannot be instantiated; every member is reached through the class name, for
  /// example ApiMethods.LOG_IN yields "LogIn".
  /// </summary>
  public static class ApiMethods
  {
    /// <summary>
    /// The value is what callers get; the constant name is only a handle and can differ from it, as
    /// here where EXTERNAL_CREDENTIALS holds "GetExternalCredentialsInfo".
    /// </summary>
    public const string EXTERNAL_CREDENTIALS = "GetExternalCredentialsInfo";

    /// <summary>
    /// Entries down to GET_ICON have no group prefix; mostly the value is the identifier in
    /// PascalCase, e.g. LOG_IN_PRE_AUTHENTICATED gives "LogInPreAuthenticated".
    /// </summary>
    public const string GET_OPENID_CONFIGURATION_FOR_USER = "GetOpenIdConfigurationForUser";
    /// <summary>
    /// "LogIn" is a leading substring of "LogInPreAuthenticated", as "DeleteHelp" is of
    /// "DeleteHelpOnSessionClose", so these values are told apart only by whole-string comparison.
    /// </summary>
    public const string LOG_IN = "LogIn";
    public const string VALIDATE_SITTING = "ValidateSitting";
    public const string LOG_IN_PRE_AUTHENTICATED = "LogInPreAuthenticated";
    public const string TAKE_SESSION = "TakeSession";
    public const string RESTORE_SESSION = "RestoreSession";
    /// <summary>
    /// Name and value order differ: MENU_CONFIGURATION_LIST holds "GetMenuConfigurationList", which
    /// is separate from the MenuConfig-prefixed entries further down.
    /// </summary>
    public const string MENU_CONFIGURATION_LIST = "GetMenuConfigurationList";
    public const string GET_LATEST_VERSION = "GetLatestVersion";
    /// <summary>
    /// SERVER_INFO, SERIALIZED_WORKFLOW, AVAILABLE_EXECUTIONS and SEEDS share one pattern: the
    /// value adds a leading "Get" that the name leaves out.
    /// </summary>
    public const string SERVER_INFO = "GetServerInfo";
    public const string SERIALIZED_WORKFLOW = "GetSerializedWorkflow";
    public const string HANDOVER_EXECUTION = "HandoverExecution";
    public const string FINISH_HANDOVER_EXECUTION = "FinishHandoverExecution";
    public const string START_PROCESS = "StartProcess";
    public const string AVAILABLE_EXECUTIONS = "GetAvailableExecutions";
    public const string GET_EXECUTION_GROUP_STATUS = "GetExecutionGroupStatus";
    /// <summary>
    /// The value "PickUpExecution" capitalises the U, which the PICKUP name does not show.
    /// </summary>
    public const string PICKUP_EXECUTION = "PickUpExecution";
    public const string JOIN_EXECUTION_TRACKS = "JoinExecutionTracks";
    public const string UPDATE_DEVICE_TOKEN = "UpdateDeviceToken";
    public const string LOG_OUT = "LogOut";
    public const string EXECUTE_CONNECTOR_TASK = "ExecuteConnectorTask";
    /// <summary>
    /// GET_TREASURE and PUT_TREASURE differ only in the verb, and GET_SUITCASE_TREASURE below is a
    /// further distinct value.
    /// </summary>
    public const string GET_TREASURE = "GetTreasure";
    public const string PUT_TREASURE = "PutTreasure";
    public const string SEEDS = "GetSeeds";
    public const string REPORT_CHECKPOINT = "ReportCheckpoint";
    /// <summary>
    /// "GetRoleTrees" is distinct from the BasicAdmin and ApplicationPackage role-tree entries,
    /// whose values carry their group prefix.
    /// </summary>
    public const string GET_ROLE_TREES = "GetRoleTrees";
    public const string GET_PUBLIC_USER_INFORMATION = "GetPublicUserInformation";
    public const string SET_USER_OPTIONS = "SetUserOptions";
    public const string GET_SUITCASES = "GetSuitcases";
    public const string GET_SUITCASE_TREASURE = "GetSuitcaseTreasure";
    public const string PACK_SUITCASE = "PackSuitcase";
    /// <summary>
    /// These names run words together (LOGPOINT, STARTWORKFLOWEVENT) while the values keep word
    /// capitals, e.g. "RegisterLogPoint".
    /// </summary>
    public const string REGISTER_LOGPOINT = "RegisterLogPoint";
    public const string REGISTER_STARTWORKFLOWEVENT = "RegisterStartWorkflowEvent";
    public const string REGISTER_ENDWORKFLOWEVENT = "RegisterEndWorkflowEvent";
    /// <summary>
    /// HELP_REQUEST reverses the word order of its value, "RequestHelp"; the help-request entries
    /// further down use the BasicAdmin prefix instead.
    /// </summary>
    public const string HELP_REQUEST = "RequestHelp";
    public const string DELETE_HELP = "DeleteHelp";
    public const string GET_EXECUTION_HELP_REQUEST_UPDATED_PROPERTIES = "GetExecutionHelpRequestUpdatedProperties";
    public const string DELETE_HELP_ON_SESSION_CLOSE = "DeleteHelpOnSessionClose";
    /// <summary>
    /// The RUNTIME prefix is in the name only; the value is "GetApplicationPackageId", and
    /// WORKFLOW_ADMIN_GET_APPLICATION_PACKAGE_ID holds a different, prefixed value.
    /// </summary>
    public const string RUNTIME_GET_APPLICATION_PACKAGE_ID = "GetApplicationPackageId";
    public const string GET_ICON = "GetIcon";
    /// <summary>
    /// Here the value keeps the EnvInfo prefix, "EnvInfoGetServerLicenseInfo", with the License
    /// spelling.
    /// </summary>
    public const string ENV_INFO_GET_SERVER_LICENSE_INFO = "EnvInfoGetServerLicenseInfo";

    /// <summary>
    /// Down to WORKFLOW_ADMIN_RUN_MACHINE_FLOW each value is "WorkflowAdmin" plus the rest of the
    /// name in PascalCase, e.g. WORKFLOW_ADMIN_GET_SERVER_OBJECTS gives
    /// "WorkflowAdminGetServerObjects".
    /// </summary>
    public const string WORKFLOW_ADMIN_GET_SERVER_OBJECTS = "WorkflowAdminGetServerObjects";
    /// <summary>
    /// GET_SERVER_OBJECT and GET_SERVER_OBJECTS are separate values that differ by one trailing
    /// letter.
    /// </summary>
    public const string WORKFLOW_ADMIN_GET_SERVER_OBJECT = "WorkflowAdminGetServerObject";
    public const string WORKFLOW_ADMIN_GET_SERVER_OBJECT_FROM_VERSION_ID = "WorkflowAdminGetServerObjectFromVersionId";
    public const string WORKFLOW_ADMIN_SAVE_SERVER_OBJECT = "WorkflowAdminSaveServerObject";
    public const string WORKFLOW_ADMIN_CREATE_SERVER_OBJECT_WITH_VERSION_DATA = "WorkflowAdminCreateServerObjectWithVersionData";
    public const string WORKFLOW_ADMIN_UPDATE_SERVER_OBJECTS = "WorkflowAdminUpdateServerObjects";
    public const string WORKFLOW_ADMIN_GET_ALL_VERSIONS = "WorkflowAdminGetAllVersions";
    /// <summary>
    /// The entries from CREATE_SERVER_OBJECT_VERSION to GET_SERVER_OBJECT_VERSION_DATA share the
    /// ServerObjectVersion wording and differ only in the verb or the Data and MetaData endings.
    /// </summary>
    public const string WORKFLOW_ADMIN_CREATE_SERVER_OBJECT_VERSION = "WorkflowAdminCreateServerObjectVersion";
    public const string WORKFLOW_ADMIN_SAVE_SERVER_OBJECT_VERSION_DATA = "WorkflowAdminSaveServerObjectVersionData";
    public const string WORKFLOW_ADMIN_SAVE_SERVER_OBJECT_VERSION_META_DATA = "WorkflowAdminSaveServerObjectVersionMetaData";
    public const string WORKFLOW_ADMIN_COMMIT_SERVER_OBJECT_VERSION = "WorkflowAdminCommitServerObjectVersion";
    public const string WORKFLOW_ADMIN_REVERT_SERVER_OBJECT_VERSION = "WorkflowAdminRevertServerObjectVersion";
    public const string WORKFLOW_ADMIN_GET_SERVER_OBJECT_VERSION_DATA = "WorkflowAdminGetServerObjectVersionData";
    public const string WORKFLOW_ADMIN_PUBLISH_SERVER_OBJECT = "WorkflowAdminPublishServerObject";
    public const string WORKFLOW_ADMIN_UNPUBLISH_SERVER_OBJECT = "WorkflowAdminUnpublishServerObject";
    public const string WORKFLOW_ADMIN_GET_DESIGNER_SERVER_INFO = "WorkflowAdminGetDesignerServerInfo";
    public const string WORKFLOW_ADMIN_GET_SERVER_FOLDERS = "WorkflowAdminGetServerFolders";
    public const string WORKFLOW_ADMIN_SAVE_SERVER_FOLDER = "WorkflowAdminSaveServerFolder";
    public const string WORKFLOW_ADMIN_REMOVE_SERVER_FOLDER = "WorkflowAdminRemoveServerFolder";
    public const string WORKFLOW_ADMIN_GET_CUSTOM_PROPERTIES = "WorkflowAdminGetCustomProperties";
    public const string WORKFLOW_ADMIN_EXECUTE_AD_HOC_CONNECTOR_TASK = "WorkflowAdminExecuteAdHocConnectorTask";
    public const string WORKFLOW_ADMIN_GET_USERS_BY_TYPE = "WorkflowAdminGetUsersByType";
    /// <summary>
    /// DISTRIBUTE_VERSION and DISTRIBUTE_VERSION_DATA are distinct values; the second only appends
    /// "Data".
    /// </summary>
    public const string WORKFLOW_ADMIN_DISTRIBUTE_VERSION = "WorkflowAdminDistributeVersion";
    public const string WORKFLOW_ADMIN_DISTRIBUTE_VERSION_DATA = "WorkflowAdminDistributeVersionData";
    public const string WORKFLOW_ADMIN_GET_OPEN_ID_CONFIGURATIONS = "WorkflowAdminGetOpenIdConfigurations";
    public const string WORKFLOW_ADMIN_GET_APPLICATION_PACKAGE_ID = "WorkflowAdminGetApplicationPackageId";
    public const string WORKFLOW_ADMIN_GET_SCHEDULE_CONFIGURATION = "WorkflowAdminGetScheduleConfiguration";
    public const string WORKFLOW_ADMIN_SAVE_SCHEDULE_CONFIGURATION = "WorkflowAdminSaveScheduleConfiguration";
    public const string WORKFLOW_ADMIN_RUN_MACHINE_FLOW = "WorkflowAdminRunMachineFlow";

    /// <summary>
    /// The values spell "WorkflowSubscription" while the constant names read SUBCRIPTION, so a
    /// search by one spelling does not find the other.
    /// </summary>
    public const string WORKFLOW_SUBCRIPTION_CHECK_FLOW_VERSION_COMPATIBILITY = "WorkflowSubscriptionCheckFlowVersionCompatibility";
    public const string WORKFLOW_SUBCRIPTION_GET_UPDATES = "WorkflowSubscriptionGetUpdates";
    /// <summary>
    /// GET_UPDATES and GET_UPDATE differ only by the trailing s of the value.
    /// </summary>
    public const string WORKFLOW_SUBCRIPTION_GET_UPDATE = "WorkflowSubscriptionGetUpdate";

    /// <summary>
    /// The name abbreviates to APP_PKG_ID, but the value spells out
    /// "WorkflowAdminUpdateApplicationPackageIdForFlowServerObject" with the same WorkflowAdmin
    /// prefix as the group above.
    /// </summary>
    public const string WORKFLOW_ADMIN_UPDATE_APP_PKG_ID_FOR_FLOW_SERVER_OBJECT = "WorkflowAdminUpdateApplicationPackageIdForFlowServerObject";

    /// <summary>
    /// Down to BASICADMIN_GET_SCHEDULE_CONFIGURATIONS each value is "BasicAdmin" plus the rest of
    /// the name, with runs such as ADSYNC or EVENTCONFIGURATION split into capitalised words, e.g.
    /// BASICADMIN_SAVE_USER_PROFILE gives "BasicAdminSaveUserProfile".
    /// </summary>
    public const string BASICADMIN_GET_USER_PROFILES = "BasicAdminGetUserProfiles";
    public const string BASICADMIN_SAVE_USER_PROFILE = "BasicAdminSaveUserProfile";
    public const string BASICADMIN_DELETE_USER_PROFILE = "BasicAdminDeleteUserProfile";

    public const string BASICADMIN_GET_ROLE_TREES = "BasicAdminGetRoleTrees";
    public const string BASICADMIN_SAVE_ROLE_TREE = "BasicAdminSaveRoleTree";
    public const string BASICADMIN_GET_CONNECTOR_CONFIGURATIONS = "BasicAdminGetConnectorConfigurations";
    public const string BASICADMIN_SAVE_CONNECTOR_CONFIGURATION = "BasicAdminSaveConnectorConfiguration";
    public const string BASICADMIN_DELETE_CONNECTOR_CONFIGURATION = "BasicAdminDeleteConnectorConfiguration";
    public const string BASICADMIN_DELETE_ROLE_TREE = "BasicAdminDeleteRoleTree";
    public const string BASICADMIN_SET_ROLES = "BasicAdminSetRoles";
    public const string BASICADMIN_GET_USER_ROLES = "BasicAdminGetUserRoles";
    /// <summary>
    /// Unlike its neighbours this is a static field, not a const: its value is read at run time, is
    /// not copied into callers, and cannot be used where C# needs a constant, such as a case label
    /// or attribute argument.
    /// </summary>
    public static string BASICADMIN_GET_ENVIRONMENT_ROLE_TREES = "BasicAdminGetEnvironmentRoleTrees";

    /// <summary>
    /// Custom-property entries come in a general and a user form with separate values; the user
    /// save value is plural, "BasicAdminSaveCustomUserProperties", while the general save and both
    /// delete values are singular.
    /// </summary>
    public const string BASICADMIN_GET_CUSTOM_PROPERTIES = "BasicAdminGetCustomProperties";
    public const string BASICADMIN_GET_CUSTOM_USER_PROPERTIES = "BasicAdminGetCustomUserProperties";
    public const string BASICADMIN_SAVE_CUSTOM_PROPERTY = "BasicAdminSaveCustomProperty";
    public const string BASICADMIN_SAVE_CUSTOM_USER_PROPERTIES = "BasicAdminSaveCustomUserProperties";
    public const string BASICADMIN_DELETE_CUSTOM_PROPERTY = "BasicAdminDeleteCustomProperty";
    public const string BASICADMIN_DELETE_CUSTOM_USER_PROPERTY = "BasicAdminDeleteCustomUserProperty";

    public const string BASICADMIN_GET_CONNECTOR_SPECIES = "BasicAdminGetConnectorSpecies";

    public const string BASICADMIN_GET_LANGUAGES = "BasicAdminGetLanguages";
    public const string BASICADMIN_SAVE_LANGUAGE = "BasicAdminSaveLanguage";
    public const string BASICADMIN_REMOVE_LANGUAGE = "BasicAdminRemoveLanguage";
    
    public const string BASICADMIN_GET_CONNECTOR_USER_SETTINGS = "BasicAdminGetConnectorUserSettings";
    public const string BASICADMIN_SAVE_CONNECTOR_USER_SETTINGS = "BasicAdminSaveConnectorUserSettings";
    
    public const string BASICADMIN_GET_USER_GROUPS = "BasicAdminGetUserGroups";
    
    public const string BASICADMIN_SET_EVENTCONFIGURATION = "BasicAdminSetEventConfiguration";
    
    /// <summary>
    /// These are apart from the unprefixed "RequestHelp" and "DeleteHelp" entries above; every
    /// value here begins with "BasicAdmin".
    /// </summary>
    public const string BASICADMIN_GET_HELP_REQUESTS = "BasicAdminGetHelpRequests";
    public const string BASICADMIN_SAVE_HELP_REQUEST = "BasicAdminSaveHelpRequest";
    public const string BASICADMIN_DELETE_HELP_REQUEST = "BasicAdminDeleteHelpRequest";
    public const string BASICADMIN_TAKE_OVER_HELP_REQUEST = "BasicAdminTakeOverHelpRequest";
    public const string BASICADMIN_SET_HELP_REQUEST_IN_PROGRESS = "BasicAdminSetHelpRequestInProgress";

    public const string BASICADMIN_GET_ADSYNC_CONFIGS = "BasicAdminGetAdSyncConfigs";
    public const string BASICADMIN_SAVE_ADSYNC_CONFIGS = "BasicAdminSaveAdSyncConfigs";
    public const string BASICADMIN_SYNC_AD = "BasicAdminSyncAd";
    public const string BASICADMIN_GET_ADMIN_DISPLAY_SETTINGS = "BasicAdminGetAdminDisplaySettings";

    public const string BASICADMIN_GET_ADLDAP_CONFIG = "BasicAdminGetAdLdapConfig";
    public const string BASICADMIN_SAVE_ADLDAP_CONFIG = "BasicAdminSaveAdLdapConfig";
    public const string BASICADMIN_GET_ADAZURE_CONFIG = "BasicAdminGetAdAzureConfig";
    public const string BASICADMIN_SAVE_ADAZURE_CONFIG = "BasicAdminSaveAdAzureConfig";

    public const string BASICADMIN_GET_DEVICES = "BasicAdminGetDevices";
    /// <summary>
    /// "BasicAdminGetDevicesByUserId" extends "BasicAdminGetDevices", so the two are told apart
    /// only by whole-string comparison.
    /// </summary>
    public const string BASICADMIN_GET_DEVICES_BY_USER_ID = "BasicAdminGetDevicesByUserId";
    public const string BASICADMIN_SAVE_DEVICE = "BasicAdminSaveDevice";
    public const string BASICADMIN_IS_DEVICE_MANAGEMENT_ENABLED = "BasicAdminIsDeviceManagementEnabled";
    public const string BASICADMIN_AD_GET_DIRECTORY_GROUPS = "BasicAdminAdGetDirectoryGroups";

    public const string BASICADMIN_GET_EXTERNAL_PROVIDERS = "BasicAdminGetExternalProviders";
    public const string BASICADMIN_POST_EXTERNAL_PROVIDER = "BasicAdminPostExternalProvider";
    public const string BASICADMIN_DELETE_EXTERNAL_PROVIDER = "BasicAdminDeleteExternalProvider";

    public const string BASICADMIN_GET_SCHEDULE_CONFIGURATIONS = "BasicAdminGetScheduleConfigurations";

    /// <summary>
    /// This group breaks the prefix-then-name pattern: BASICADMIN_OPENID_GET_CONFIGURATIONS holds
    /// "BasicAdminGetOpenIdConfigurations", verb before OpenId, and the save and delete entries do
    /// the same.
    /// </summary>
    public const string BASICADMIN_OPENID_GET_CONFIGURATIONS = "BasicAdminGetOpenIdConfigurations";
    public const string BASICADMIN_OPENID_SAVE_CONFIGURATION = "BasicAdminSaveOpenIdConfiguration";
    public const string BASICADMIN_OPENID_DELETE_CONFIGURATION = "BasicAdminDeleteOpenIdConfiguration";

    /// <summary>
    /// Values start with "MenuConfig"; GET_MENU_CONFIGURATION and GET_MENU_CONFIGURATIONS differ
    /// only by the trailing s.
    /// </summary>
    public const string MENU_CONFIG_GET_MENU_CONFIGURATION = "MenuConfigGetMenuConfiguration";
    public const string MENU_CONFIG_GET_MENU_CONFIGURATIONS = "MenuConfigGetMenuConfigurations";
    public const string MENU_CONFIG_SAVE_MENU_CONFIGURATION = "MenuConfigSaveMenuConfiguration";
    public const string MENU_CONFIG_REMOVE_MENU_CONFIGURATION = "MenuConfigRemoveMenuConfiguration";

    /// <summary>
    /// Each value is "Monitoring" plus the rest of the name, e.g. MONITORING_GET_PAGED_TASKS gives
    /// "MonitoringGetPagedTasks".
    /// </summary>
    public const string MONITORING_GET_TASKS = "MonitoringGetTasks";
    public const string MONITORING_GET_PAGED_TASKS = "MonitoringGetPagedTasks";
    public const string MONITORING_IS_USER_ALLOWED_FOR_TASK = "MonitoringIsUserAllowedForTask";
    public const string MONITORING_REASSIGN_TASK = "MonitoringReassignTask";
    public const string MONITORING_GET_TASK_DETAILS = "MonitoringGetTaskDetails";
    public const string MONITORING_REMOVE_TASK = "MonitoringRemoveTask";
    public const string MONITORING_GET_MONITORING_APPLICATIONS = "MonitoringGetMonitoringApplications";
    public const string MONITORING_GET_MONITORING_APPLICATION_INSTANCES = "MonitoringGetMonitoringApplicationInstances";

    /// <summary>
    /// The spelling varies: ENVIRONMENT_CHECK_LICENCE holds "EnvironmentCheckLicense", the
    /// usage-rights entry uses License in name and value, and the info, files and update entries
    /// use Licence in both; copy a value exactly rather than rebuilding it from the name.
    /// </summary>
    public const string ENVIRONMENT_CHECK_LICENCE = "EnvironmentCheckLicense";
    public const string ENVIRONMENT_GET_LICENCE_INFO = "EnvironmentGetLicenceInfo";
    public const string ENVIRONMENT_GET_LICENCE_FILES = "EnvironmentGetLicenceFiles";
    public const string ENVIRONMENT_UPDATE_LICENCE_FILE = "EnvironmentUpdateLicenceFile";
    public const string ENVIRONMENT_GET_LICENSE_USAGE_RIGHTS = "EnvironmentGetLicenseUsageRights";
    public const string ENVIRONMENT_GET_FLOW_HOME_INFO = "EnvironmentGetFlowHomeInfo";

    /// <summary>
    /// Each value is "Branding" plus the rest of the name; GET_LOGO and GET_LOGO_CONTENT are
    /// distinct values.
    /// </summary>
    public const string BRANDING_DELETE_LOGO = "BrandingDeleteLogo";
    public const string BRANDING_DELETE_THEME = "BrandingDeleteTheme";
    public const string BRANDING_GET_LOGO = "BrandingGetLogo";
    public const string BRANDING_GET_LOGO_CONTENT = "BrandingGetLogoContent";
    public const string BRANDING_GET_THEMES = "BrandingGetThemes";
    public const string BRANDING_SAVE_LOGO = "BrandingSaveLogo";
    public const string BRANDING_SAVE_THEME = "BrandingSaveTheme";
    public const string BRANDING_ACTIVATE_THEME = "BrandingActivateTheme";
    public const string BRANDING_GET_ACTIVE_THEME = "BrandingGetActiveTheme";

    /// <summary>
    /// This group mixes const and static fields; the static ones (GET_ROLE_TREES,
    /// MENU_IS_APPLICATION_PACKAGE, GET_BY_FOLDER_ID, GET_CUSTOM_PROPERTIES, SET_LOCK_STATUS) are
    /// read at run time and cannot be used where a compile-time constant is required.
    /// </summary>
    public const string APPLICATION_PACKAGE_GET_BASIC_COLLECTION = "ApplicationPackageGetBasicCollection";
    public const string APPLICATION_PACKAGE_GET_CONNECTORS = "ApplicationPackageGetConnectors";
    public const string APPLICATION_PACKAGE_GET_PORTAL_TABS = "ApplicationPackageGetPortalTabs";
    public static string APPLICATION_PACKAGE_GET_ROLE_TREES = "ApplicationPackageGetRoleTrees";
    public const string APPLICATION_PACKAGE_GET_CONFIGURATION = "ApplicationPackageGetConfiguration";
    /// <summary>
    /// Listed with the ApplicationPackage entries, but its value starts with "Menu":
    /// "MenuIsApplicationPackage".
    /// </summary>
    public static string MENU_IS_APPLICATION_PACKAGE = "MenuIsApplicationPackage";
    public const string APPLICATION_PACKAGE_REMOVE = "ApplicationPackageRemove";
    public const string APPLICATION_PACKAGE_SAVE_BASIC = "ApplicationPackageSaveBasic";
    public static string APPLICATION_PACKAGE_GET_BY_FOLDER_ID = "ApplicationPackageGetByFolderId";
    public const string APPLICATION_PACKAGE_SAVE_ROLE_GROUPS = "ApplicationPackageSaveRoleGroups";
    public const string APPLICATION_PACKAGE_SAVE_PROPERTIES = "ApplicationPackageSaveProperties";
    public static string APPLICATION_PACKAGE_GET_CUSTOM_PROPERTIES = "ApplicationPackageGetCustomProperties";
    /// <summary>
    /// The name runs PORTALTABS together, but the value "ApplicationPackageSavePortalTabs" matches
    /// the GET_PORTAL_TABS value apart from the verb.
    /// </summary>
    public const string APPLICATION_PACKAGE_SAVE_PORTALTABS = "ApplicationPackageSavePortalTabs";
    public const string APPLICATION_PACKAGE_EXPORT = "ApplicationPackageExport";
    public const string APPLICATION_PACKAGE_IMPORT = "ApplicationPackageImport";
    public const string APPLICATION_PACKAGE_SAVE_CONNECTORS = "ApplicationPackageSaveConnectors";
    public const string APPLICATION_PACKAGE_GET_USER_DETAILS = "ApplicationPackageGetUserDetails";
    public const string APPLICATION_PACKAGE_SAVE_USER_DETAILS = "ApplicationPackageSaveUserDetails";
    public static string APPLICATION_PACKAGE_SET_LOCK_STATUS = "ApplicationPackageSetLockStatus";
    /// <summary>
    /// Distinct from "ApplicationPackageGetByFolderId"; this value inserts "Basic" after the verb.
    /// </summary>
    public const string APPLICATION_PACKAGE_GET_BASIC_BY_FOLDER_ID = "ApplicationPackageGetBasicByFolderId";

    /// <summary>
    /// These five share no prefix; TASK_ARCHIVE_DATASOURCE holds "ArchiveDataSource" without the
    /// Task word.
    /// </summary>
    public const string TASK_ARCHIVE_DATASOURCE = "ArchiveDataSource";
    public const string PROCESS_EVENT = "ProcessEvent";
    public const string AD_SYNCHRONIZATION_EVENT = "AdSynchronizationEvent";
    public const string WORKFLOW_SCHEDULAR = "WorkflowSchedular";
    public const string CONFIGURATION_GET_SERVER_CONFIGURATION = "ConfigurationGetServerConfiguration";

    /// <summary>
    /// Each value is "ConnectorMetadata" plus the rest of the name, e.g.
    /// CONNECTOR_METADATA_GET_CHILD_NODES gives "ConnectorMetadataGetChildNodes".
    /// </summary>
    public const string CONNECTOR_METADATA_GET_ROOT_NODES = "ConnectorMetadataGetRootNodes";
    public const string CONNECTOR_METADATA_GET_CHILD_NODES = "ConnectorMetadataGetChildNodes";
    public const string CONNECTOR_METADATA_GET_OPERATIONS = "ConnectorMetadataGetOperations";
    public const string CONNECTOR_METADATA_GET_PARAMETERS = "ConnectorMetadataGetParameters";

    /// <summary>
    /// Values start with "ConnectorGenerator"; the two GenerateAndInstall entries differ only in
    /// ending with RestConnector or WebServiceConnector.
    /// </summary>
    public const string CONNECTOR_GENERATOR_GENERATE_AND_INSTALL_REST_CONNECTOR = "ConnectorGeneratorGenerateAndInstallRestConnector";
    public const string CONNECTOR_GENERATOR_COMPILE_PROJECT = "ConnectorGeneratorCompileProject";
    public const string CONNECTOR_GENERATOR_GENERATE_AND_INSTALL_WEB_SERVICE_CONNECTOR = "ConnectorGeneratorGenerateAndInstallWebServiceConnector";

  }
}
