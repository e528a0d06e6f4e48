/*
 * Gathers the method names for server calls as string constants, grouped by area. Within a group,
 * the constant names and their values mostly share a prefix, such as WORKFLOW_ADMIN_ with
 * "WorkflowAdmin" or PORTAL_MONITORING_ with "PortalMonitoring". The class holds only these
 * strings and has no behaviour. Nearly all of them are const, so their values are copied into
 * every assembly compiled against them. A changed value only reaches those assemblies after they
 * are rebuilt. In several places the constant name and its value use different words, so when
 * tracing a call, search for both.
 */
namespace Elberix.Flow.Client.Portal2.Server.Communication
{
    /// <summary>
    /// Being static, the class can be neither instantiated nor inherited, and every member is
    /// reached as ApiMethods.NAME.
    /// </summary>
    public static class ApiMethods
    {
        /// <summary>
        /// The constant name drops the Get prefix and the Info suffix of its value, so a text
        /// search for the value misses code that uses the constant.
        /// </summary>
        public const string EXTERNAL_CREDENTIALS = "GetExternalCredentialsInfo";
        /// <summary>
        /// This is one of three distinct OpenId configuration names, alongside
        /// WORKFLOW_ADMIN_GET_OPEN_ID_CONFIGURATION and BASICADMIN_OPENID_GET_CONFIGURATION; their
        /// values differ only by prefix.
        /// </summary>
        public const string GET_OPENID_CONFIGURATION = "GetOpenIdConfiguration";
        /// <summary>
        /// This is the plain log-in name. LOG_IN_PRE_AUTHENTICATED, LOG_IN_WITH_OPEN_ID and
        /// LOG_IN_WITH_OPEN_ID_WITH_FLOW_CREDENTIALS are separate literal strings that also start
        /// with "LogIn".
        /// </summary>
        public const string LOG_IN = "LogIn";
        public const string VALIDATE_SITTING = "ValidateSitting";
        public const string PING_SERVER = "PingServer";
        public const string LOG_IN_PRE_AUTHENTICATED = "LogInPreAuthenticated";
        /// <summary>
        /// This value and the next share the stem "LogInWithOpenid"; the longer one adds
        /// "WithFlowCredentials" to it.
        /// </summary>
        public const string LOG_IN_WITH_OPEN_ID = "LogInWithOpenid";
        public const string LOG_IN_WITH_OPEN_ID_WITH_FLOW_CREDENTIALS = "LogInWithOpenidWithFlowCredentials";
        public const string TAKE_SESSION = "TakeSession";
        public const string RESTORE_SESSION = "RestoreSession";
        /// <summary>
        /// Its value "GetMenuConfigurationList" is a different string from every MENU_CONFIG_ value
        /// further down, which all start with "MenuConfig".
        /// </summary>
        public const string MENU_CONFIGURATION_LIST = "GetMenuConfigurationList";

        public const string GET_LATEST_VERSION = "GetLatestVersion";
        /// <summary>
        /// As with EXTERNAL_CREDENTIALS, the name leaves out the Get that starts the value. The
        /// same holds for MENU_CONFIGURATION_LIST, SERIALIZED_WORKFLOW, AVAILABLE_EXECUTIONS and
        /// SEEDS.
        /// </summary>
        public const string SERVER_INFO = "GetServerInfo";

        public const string SERIALIZED_WORKFLOW = "GetSerializedWorkflow";

        /// <summary>
        /// HANDOVER_EXECUTION and FINISH_HANDOVER_EXECUTION each carry a full literal of their own;
        /// the second is not built from the first.
        /// </summary>
        public const string HANDOVER_EXECUTION = "HandoverExecution";

        public const string FINISH_HANDOVER_EXECUTION = "FinishHandoverExecution";

        public const string START_PROCESS = "StartProcess";

        public const string AVAILABLE_EXECUTIONS = "GetAvailableExecutions";

        public const string GET_EXECUTION_GROUP_STATUS = "GetExecutionGroupStatus";

        /// <summary>
        /// The value capitalises Up ("PickUpExecution"), while the constant name PICKUP runs the
        /// two words together.
        /// </summary>
        public const string PICKUP_EXECUTION = "PickUpExecution";

        public const string JOIN_EXECUTION_TRACKS = "JoinExecutionTracks";

        public const string UPDATE_DEVICE_TOKEN = "UpdateDeviceToken";

        public const string LOG_OUT = "LogOut";

        public const string EXECUTE_CONNECTOR_TASK = "ExecuteConnectorTask";

        /// <summary>
        /// GET_TREASURE and GET_SUITCASE_TREASURE below both end in "Treasure" but are different
        /// strings, and PUT_TREASURE is a third.
        /// </summary>
        public const string GET_TREASURE = "GetTreasure";

        public const string PUT_TREASURE = "PutTreasure";

        public const string SEEDS = "GetSeeds";

        public const string REPORT_CHECKPOINT = "ReportCheckpoint";

        public const string GET_ROLE_TREES = "GetRoleTrees";

        public const string GET_PUBLIC_USER_INFORMATION = "GetPublicUserInformation";

        public const string SET_USER_OPTIONS = "SetUserOptions";

        public const string GET_SUITCASES = "GetSuitcases";

        public const string GET_SUITCASE_TREASURE = "GetSuitcaseTreasure";

        public const string PACK_SUITCASE = "PackSuitcase";

        /// <summary>
        /// The three REGISTER_ names run words together (LOGPOINT, STARTWORKFLOWEVENT), while their
        /// values separate them with capitals, as in "RegisterLogPoint".
        /// </summary>
        public const string REGISTER_LOGPOINT = "RegisterLogPoint";

        public const string REGISTER_STARTWORKFLOWEVENT = "RegisterStartWorkflowEvent";

        public const string REGISTER_ENDWORKFLOWEVENT = "RegisterEndWorkflowEvent";

        //Event apis
        public const string HELP_REQUEST = "RequestHelp";
        /// <summary>
        /// DELETE_HELP sits beside HELP_REQUEST, whose value puts the verb first ("RequestHelp")
        /// instead of following the constant's word order.
        /// </summary>
        public const string DELETE_HELP = "DeleteHelp";

        /// <summary>
        /// This is also in the event block, yet its value carries no Event word, unlike the
        /// Register...Event names above.
        /// </summary>
        public const string GET_EXECUTION_HELP_REQUEST_UPDATED_PROPERTIES = "GetExecutionHelpRequestUpdatedProperties";

        /// <summary>
        /// It differs from DELETE_HELP only by the OnSessionClose suffix, in both the name and the
        /// value.
        /// </summary>
        public const string DELETE_HELP_ON_SESSION_CLOSE = "DeleteHelpOnSessionClose";

        //Common api methods
        public const string RUNTIME_GET_APPLICATION_PACKAGE_ID = "GetApplicationPackageId";

        /// <summary>
        /// GET_ICON and RUNTIME_GET_APPLICATION_PACKAGE_ID make up the common group. The latter's
        /// value has no Runtime prefix, while WORKFLOW_ADMIN_GET_APPLICATION_PACKAGE_ID adds
        /// WorkflowAdmin to the same base name.
        /// </summary>
        public const string GET_ICON = "GetIcon";

        //Envinfo api methods
        public const string ENV_INFO_GET_SERVER_LICENSE_INFO = "EnvInfoGetServerLicenseInfo";

        //Admin workflow api methods
        public const string WORKFLOW_ADMIN_GET_SHARED_DESIGNER_WORKFLOW_HEADER = "WorkflowAdminGetSharedDesignerWorkflowHeader";
        /// <summary>
        /// Every WORKFLOW_ADMIN_ constant in this block has a value starting with "WorkflowAdmin".
        /// The three WORKFLOW_SUBCRIPTION_ names are the exception: their values start with
        /// "WorkflowSubscription".
        /// </summary>
        public const string WORKFLOW_ADMIN_GET_SERVER_OBJECTS = "WorkflowAdminGetServerObjects";
        public const string WORKFLOW_ADMIN_GET_SERVER_OBJECT = "WorkflowAdminGetServerObject";
        /// <summary>
        /// GET_SERVER_OBJECT, GET_SERVER_OBJECT_FROM_VERSION_ID and GET_SERVER_OBJECTS are three
        /// separate strings, and the singular and plural differ only by a trailing s.
        /// </summary>
        public const string WORKFLOW_ADMIN_GET_SERVER_OBJECT_FROM_VERSION_ID = "WorkflowAdminGetServerObjectFromVersionId";
        public const string WORKFLOW_ADMIN_SAVE_SERVER_OBJECT = "WorkflowAdminSaveServerObject";
        public const string WORKFLOW_ADMIN_CREATE_SERVER_OBJECT_WITH_VERSION_DATA = "WorkflowAdminCreateServerObjectWithVersionData";
        public const string WORKFLOW_ADMIN_UPDATE_SERVER_OBJECTS = "WorkflowAdminUpdateServerObjects";
        public const string WORKFLOW_ADMIN_GET_ALL_VERSIONS = "WorkflowAdminGetAllVersions";
        /// <summary>
        /// The version names cover create, save data, save metadata, commit, revert and read data.
        /// The constants only name these calls and impose no order between them.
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
        /// <summary>
        /// The value writes "AdHoc" as one camel-case word, even though the name splits it into
        /// AD_HOC.
        /// </summary>
        public const string WORKFLOW_ADMIN_EXECUTE_AD_HOC_CONNECTOR_TASK = "WorkflowAdminExecuteAdHocConnectorTask";
        public const string WORKFLOW_ADMIN_GET_USERS_BY_TYPE = "WorkflowAdminGetUsersByType";
        /// <summary>
        /// DISTRIBUTE_VERSION and DISTRIBUTE_VERSION_DATA differ only by the Data suffix, in both
        /// the name and the value.
        /// </summary>
        public const string WORKFLOW_ADMIN_DISTRIBUTE_VERSION = "WorkflowAdminDistributeVersion";
        public const string WORKFLOW_ADMIN_DISTRIBUTE_VERSION_DATA = "WorkflowAdminDistributeVersionData";
        public const string WORKFLOW_ADMIN_GET_OPEN_ID_CONFIGURATION = "WorkflowAdminGetOpenIdConfiguration";
        public const string WORKFLOW_ADMIN_GET_APPLICATION_PACKAGE_ID = "WorkflowAdminGetApplicationPackageId";
        public const string WORKFLOW_ADMIN_GET_SCHEDULE_CONFIGURATION = "WorkflowAdminGetScheduleConfiguration";
        public const string WORKFLOW_ADMIN_SAVE_SCHEDULE_CONFIGURATION = "WorkflowAdminSaveScheduleConfiguration";
        public const string WORKFLOW_ADMIN_RUN_MACHINE_FLOW = "WorkflowAdminRunMachineFlow";
        /// <summary>
        /// This constant and the next two have values starting with "WorkflowSubscription", though
        /// they sit in the admin workflow block. GET_UPDATES and GET_UPDATE differ by a single
        /// trailing s.
        /// </summary>
        public const string WORKFLOW_SUBCRIPTION_CHECK_FLOW_VERSION_COMPATIBILITY = "WorkflowSubscriptionCheckFlowVersionCompatibility";
        public const string WORKFLOW_SUBCRIPTION_GET_UPDATES = "WorkflowSubscriptionGetUpdates";
        public const string WORKFLOW_SUBCRIPTION_GET_UPDATE = "WorkflowSubscriptionGetUpdate";
        public const string WORKFLOW_ADMIN_UPDATE_FLOW_SERVER_OBJECT_ADN_WORKFLOW_HEADER = "WorkflowAdminUpdateFlowServerObjectAndWorkflowHeader";
        public const string WORKFLOW_ADMIN_MIGRATE_CONNECTOR_SERVICE_TASK = "WorkflowAdminMigrateConnectorServiceTask";

        //Basic admin api methods
        public const string BASICADMIN_GET_USER_PROFILES_WITH_ROLES = "BasicAdminGetUserProfilesWithRoles";
        /// <summary>
        /// Every basic admin value begins with "BasicAdmin", while the constants begin with
        /// BASICADMIN_ and have no underscore between the two words.
        /// </summary>
        public const string BASICADMIN_GET_USER_PROFILES = "BasicAdminGetUserProfiles";
        public const string BASICADMIN_SAVE_USER_PROFILE = "BasicAdminSaveUserProfile";
        public const string BASICADMIN_DELETE_USER_PROFILE = "BasicAdminDeleteUserProfile";
        public const string BASICADMIN_GET_ROLE_TREES = "BasicAdminGetRoleTrees";
        /// <summary>
        /// The name says GET_ROLE_TREES_DIVIDED_INTO_SECTIONS, but the value adds All and uses
        /// Roles: "BasicAdminGetAllRolesTreesDividedIntoSections".
        /// PORTAL_USERS_ACCESS_GET_ALL_ROLES_TREES_DIVIDED_INTO_SECTIONS uses that same wording
        /// under its own prefix.
        /// </summary>
        public const string BASICADMIN_GET_ROLE_TREES_DIVIDED_INTO_SECTIONS = "BasicAdminGetAllRolesTreesDividedIntoSections";
        public const string BASICADMIN_SAVE_ROLE_TREE = "BasicAdminSaveRoleTree";
        public const string BASICADMIN_GET_CONNECTOR_CONFIGURATIONS = "BasicAdminGetConnectorConfigurations";
        public const string BASICADMIN_SAVE_CONNECTOR_CONFIGURATION = "BasicAdminSaveConnectorConfiguration";
        public const string BASICADMIN_DELETE_CONNECTOR_CONFIGURATION = "BasicAdminDeleteConnectorConfiguration";
        public const string BASICADMIN_UNREGISTER_CONNECTOR_SERVICE = "BasicAdminUnregisterConnectorService";
        public const string BASICADMIN_DELETE_ROLE_TREE = "BasicAdminDeleteRoleTree";
        public const string BASICADMIN_SET_ROLES = "BasicAdminSetRoles";
        public const string BASICADMIN_GET_USER_ROLES = "BasicAdminGetUserRoles";
        /// <summary>
        /// Two families sit side by side here: CUSTOM_PROPERTIES/CUSTOM_PROPERTY and
        /// CUSTOM_USER_PROPERTIES/CUSTOM_USER_PROPERTY. SAVE_CUSTOM_USER_PROPERTIES is plural while
        /// SAVE_CUSTOM_PROPERTY is singular, and the values follow the names.
        /// </summary>
        public const string BASICADMIN_GET_CUSTOM_PROPERTIES = "BasicAdminGetCustomProperties";
        public const string BASICADMIN_GET_CUSTOM_USER_PROPERTIES = "BasicAdminGetCustomUserProperties";
        public const string BASICADMIN_SAVE_CUSTOM_PROPERTY = "BasicAdminSaveCustomProperty";
        public const string BASICADMIN_SAVE_CUSTOM_USER_PROPERTIES = "BasicAdminSaveCustomUserProperties";
        public const string BASICADMIN_DELETE_CUSTOM_PROPERTY = "BasicAdminDeleteCustomProperty";
        public const string BASICADMIN_DELETE_CUSTOM_USER_PROPERTY = "BasicAdminDeleteCustomUserProperty";
        public const string BASICADMIN_GET_CONNECTOR_SPECIES = "BasicAdminGetConnectorSpecies";
        public const string BASICADMIN_GET_CONNECTOR_SERVICE = "BasicAdminGetConnectorService";
        public const string BASICADMIN_PING_CONNECTOR_SERVICE = "BasicAdminPingConnectorService";
        /// <summary>
        /// Unlike its neighbours, this is a static field rather than a const. Its value is read at
        /// run time rather than copied into callers, and it cannot appear in a switch case label or
        /// an attribute argument.
        /// </summary>
        public static string BASICADMIN_GET_ENVIRONMENT_ROLE_TREES = "BasicAdminGetEnvironmentRoleTrees";
        public const string BASICADMIN_TEST_CONNECTOR_CREDENTIALS = "BasicAdminTestConnectorCredentials";
        /// <summary>
        /// The value inserts "Configuration" ("BasicAdminGetConnectorTaskConfigurationUI") where
        /// the constant name says only TASK_UI.
        /// </summary>
        public const string BASICADMIN_GET_CONNECTOR_TASK_UI = "BasicAdminGetConnectorTaskConfigurationUI";
        public const string BASICADMIN_GET_CONNECTOR_SERVICE_OPERATION_METADATA = "BasicAdminGetConnectorServiceOperationMetadata";
        public const string BASICADMIN_GET_LANGUAGES = "BasicAdminGetLanguages";
        public const string BASICADMIN_SAVE_LANGUAGE = "BasicAdminSaveLanguage";
        public const string BASICADMIN_REMOVE_LANGUAGE = "BasicAdminRemoveLanguage";
        /// <summary>
        /// The name says USER_CONFIGURATIONS, but the value ends in "UserSettings", the word that
        /// the next two constants use in both name and value.
        /// </summary>
        public const string BASICADMIN_GET_PROFILE_CONNECTORS_USER_CONFIGURATIONS = "BasicAdminGetProfileConnectorsUserSettings";
        public const string BASICADMIN_GET_CONNECTOR_USER_SETTINGS = "BasicAdminGetConnectorUserSettings";
        public const string BASICADMIN_SAVE_CONNECTOR_USER_SETTINGS = "BasicAdminSaveConnectorUserSettings";
        public const string BASICADMIN_GET_USER_GROUPS = "BasicAdminGetUserGroups";
        public const string BASICADMIN_SET_EVENTCONFIGURATION = "BasicAdminSetEventConfiguration";
        /// <summary>
        /// These are the admin-side help request names. The unprefixed HELP_REQUEST and DELETE_HELP
        /// in the event block are different strings.
        /// </summary>
        public const string BASICADMIN_GET_HELP_REQUESTS = "BasicAdminGetHelpRequests";
        public const string BASICADMIN_SAVE_HELP_REQUEST = "BasicAdminSaveHelpRequest";
        public const string BASICADMIN_DELETE_HELP_REQUEST = "BasicAdminDeleteHelpRequest";
        public const string BASICADMIN_TAKE_OVER_HELP_REQUEST = "BasicAdminTakeOverHelpRequest";
        public const string BASICADMIN_SET_HELP_REQUEST_IN_PROGRESS = "BasicAdminSetHelpRequestInProgress";
        /// <summary>
        /// AD sync, LDAP and Azure settings each come as a get/save pair. ADSYNC_CONFIGS is plural
        /// in name and value, while ADLDAP_CONFIG and ADAZURE_CONFIG are singular.
        /// </summary>
        public const string BASICADMIN_GET_ADSYNC_CONFIGS = "BasicAdminGetAdSyncConfigs";
        public const string BASICADMIN_SAVE_ADSYNC_CONFIGS = "BasicAdminSaveAdSyncConfigs";
        public const string BASICADMIN_SYNC_AD = "BasicAdminSyncAd";
        public const string BASICADMIN_GET_ADLDAP_CONFIG = "BasicAdminGetAdLdapConfig";
        public const string BASICADMIN_SAVE_ADLDAP_CONFIG = "BasicAdminSaveAdLdapConfig";
        public const string BASICADMIN_GET_ADAZURE_CONFIG = "BasicAdminGetAdAzureConfig";
        public const string BASICADMIN_SAVE_ADAZURE_CONFIG = "BasicAdminSaveAdAzureConfig";
        /// <summary>
        /// GET_DEVICES and GET_DEVICES_BY_USER_ID differ only by the ByUserId suffix.
        /// </summary>
        public const string BASICADMIN_GET_DEVICES = "BasicAdminGetDevices";
        public const string BASICADMIN_GET_DEVICES_BY_USER_ID = "BasicAdminGetDevicesByUserId";
        public const string BASICADMIN_SAVE_DEVICE = "BasicAdminSaveDevice";
        public const string BASICADMIN_IS_DEVICE_MANAGEMENT_ENABLED = "BasicAdminIsDeviceManagementEnabled";
        public const string BASICADMIN_AD_GET_DIRECTORY_GROUPS = "BasicAdminAdGetDirectoryGroups";
        public const string BASICADMIN_GET_ADMIN_DISPLAY_SETTINGS = "BasicAdminGetAdminDisplaySettings";
        public const string BASICADMIN_GET_EXTERNAL_PROVIDERS = "BasicAdminGetExternalProviders";
        /// <summary>
        /// This name uses the verb Post, where most writes in this block use Save.
        /// </summary>
        public const string BASICADMIN_POST_EXTERNAL_PROVIDER = "BasicAdminPostExternalProvider";
        public const string BASICADMIN_DELETE_EXTERNAL_PROVIDER = "BasicAdminDeleteExternalProvider";
        public const string BASICADMIN_GET_SCHEDULE_CONFIGURATIONS = "BasicAdminGetScheduleConfigurations";
        /// <summary>
        /// In these three names OPENID comes before the verb, but in the values the verb comes
        /// first. For example, BASICADMIN_OPENID_SAVE_CONFIGURATION is
        /// "BasicAdminSaveOpenIdConfiguration".
        /// </summary>
        public const string BASICADMIN_OPENID_GET_CONFIGURATION = "BasicAdminGetOpenIdConfiguration";
        public const string BASICADMIN_OPENID_SAVE_CONFIGURATION = "BasicAdminSaveOpenIdConfiguration";
        public const string BASICADMIN_OPENID_DELETE_CONFIGURATION = "BasicAdminDeleteOpenIdConfiguration";
        public const string BASICADMIN_GET_LOCKED_OUT_INFO = "BasicAdminGetLockedOutInfo";
        public const string BASICADMIN_UNLOCK_USER = "BasicAdminUnlockUser";

        /// <summary>
        /// GET_MENU_CONFIGURATION and GET_MENU_CONFIGURATIONS are separate strings, and neither
        /// equals MENU_CONFIGURATION_LIST near the top.
        /// </summary>
        public const string MENU_CONFIG_GET_MENU_CONFIGURATION = "MenuConfigGetMenuConfiguration";
        public const string MENU_CONFIG_GET_MENU_CONFIGURATIONS = "MenuConfigGetMenuConfigurations";
        public const string MENU_CONFIG_SAVE_MENU_CONFIGURATION = "MenuConfigSaveMenuConfiguration";
        public const string MENU_CONFIG_REMOVE_MENU_CONFIGURATION = "MenuConfigRemoveMenuConfiguration";

        /// <summary>
        /// REASSIGN_TASK, REMOVE_TASK and GET_MONITORING_APPLICATION_INSTANCES also exist under
        /// PORTAL_MONITORING_. Each prefix produces a different value, so the two sets do not stand
        /// in for each other.
        /// </summary>
        public const string MONITORING_GET_TASKS = "MonitoringGetTasks";
        public const string MONITORING_GET_PAGED_TASKS = "MonitoringGetPagedTasks";
        public const string MONITORING_IS_USER_ALLOWED_FOR_TASK = "MonitoringIsUserAllowedForTask";
        public const string MONITORING_REASSIGN_TASK = "MonitoringReassignTask";
        public const string MONITORING_GET_TASK_DETAILS = "MonitoringGetTaskDetails";
        public const string MONITORING_REMOVE_TASK = "MonitoringRemoveTask";
        public const string MONITORING_GET_MONITORING_APPLICATIONS = "MonitoringGetMonitoringApplications";
        public const string MONITORING_GET_MONITORING_APPLICATION_INSTANCES = "MonitoringGetMonitoringApplicationInstances";
        public const string MONITORING_GET_CONCURRENT_SESSIONS = "MonitoringGetConcurrentSessions";

        public const string ENVIRONMENT_CHECK_LICENCE = "EnvironmentCheckLicense";
        public const string ENVIRONMENT_GET_LICENCE_INFO = "EnvironmentGetLicenceInfo";
        public const string ENVIRONMENT_GET_LICENCE_FILES = "EnvironmentGetLicenceFiles";
        public const string ENVIRONMENT_UPDATE_LICENCE_FILE = "EnvironmentUpdateLicenceFile";
        public const string ENVIRONMENT_GET_LICENSE_USAGE_RIGHTS = "EnvironmentGetLicenseUsageRights";
        public const string ENVIRONMENT_GET_FLOW_HOME_INFO = "EnvironmentGetFlowHomeInfo";


        /// <summary>
        /// Branding splits into logo and theme names. GET_LOGO and GET_LOGO_CONTENT are separate
        /// strings, as are GET_THEMES and GET_ACTIVE_THEME.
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
        /// Application package values all start with "ApplicationPackage", except
        /// MENU_IS_APPLICATION_PACKAGE, whose value starts with "Menu" though it sits in this
        /// block.
        /// </summary>
        public const string APPLICATION_PACKAGE_GET_BASIC_COLLECTION = "ApplicationPackageGetBasicCollection";
        public const string APPLICATION_PACKAGE_GET_CONNECTORS = "ApplicationPackageGetConnectors";
        public const string APPLICATION_PACKAGE_GET_PORTAL_TABS = "ApplicationPackageGetPortalTabs";
        public const string APPLICATION_PACKAGE_GET_CONFIGURATION = "ApplicationPackageGetConfiguration";
        public const string APPLICATION_PACKAGE_REMOVE = "ApplicationPackageRemove";
        public const string APPLICATION_PACKAGE_SAVE_BASIC = "ApplicationPackageSaveBasic";
        public const string APPLICATION_PACKAGE_SAVE_ROLE_GROUPS = "ApplicationPackageSaveRoleGroups";
        public const string APPLICATION_PACKAGE_SAVE_PROPERTIES = "ApplicationPackageSaveProperties";
        /// <summary>
        /// The name runs PORTALTABS together, while the value keeps "PortalTabs", the same spelling
        /// APPLICATION_PACKAGE_GET_PORTAL_TABS uses.
        /// </summary>
        public const string APPLICATION_PACKAGE_SAVE_PORTALTABS = "ApplicationPackageSavePortalTabs";
        public const string APPLICATION_PACKAGE_EXPORT = "ApplicationPackageExport";
        public const string APPLICATION_PACKAGE_IMPORT = "ApplicationPackageImport";
        public const string APPLICATION_PACKAGE_SAVE_CONNECTORS = "ApplicationPackageSaveConnectors";
        public const string APPLICATION_PACKAGE_GET_USER_DETAILS = "ApplicationPackageGetUserDetails";
        public const string APPLICATION_PACKAGE_SAVE_USER_DETAILS = "ApplicationPackageSaveUserDetails";
        public const string APPLICATION_PACKAGE_GET_ROLE_TREES = "ApplicationPackageGetRoleTrees";
        public const string MENU_IS_APPLICATION_PACKAGE = "MenuIsApplicationPackage";
        /// <summary>
        /// GET_BY_FOLDER_ID and GET_BASIC_BY_FOLDER_ID differ only by Basic, just as
        /// GET_BASIC_COLLECTION and SAVE_BASIC do at the top of the block.
        /// </summary>
        public const string APPLICATION_PACKAGE_GET_BY_FOLDER_ID = "ApplicationPackageGetByFolderId";
        public const string APPLICATION_PACKAGE_GET_BASIC_BY_FOLDER_ID = "ApplicationPackageGetBasicByFolderId";
        public const string APPLICATION_PACKAGE_GET_CUSTOM_PROPERTIES = "ApplicationPackageGetCustomProperties";
        public const string APPLICATION_PACKAGE_SET_LOCK_STATUS = "ApplicationPackageSetLockStatus";
        /// <summary>
        /// The value contains ApplicationPackage twice, once as the group prefix and once inside
        /// the folder name.
        /// </summary>
        public const string APPLICATION_PACKAGE_SAVE_APPLICATION_PACKAGE_FOLDER = "ApplicationPackageSaveApplicationPackageFolder";
        public const string APPLICATION_PACKAGE_GET_APPLICATION_PACKAGE_FOLDERS = "ApplicationPackageGetApplicationPackageFolders";




        /// <summary>
        /// These four names share no prefix, and the value of TASK_ARCHIVE_DATASOURCE drops the
        /// Task in its name ("ArchiveDataSource").
        /// </summary>
        public const string TASK_ARCHIVE_DATASOURCE = "ArchiveDataSource";
        public const string PROCESS_EVENT = "ProcessEvent";
        public const string AD_SYNCHRONIZATION_EVENT = "AdSynchronizationEvent";
        public const string WORKFLOW_SCHEDULAR = "WorkflowSchedular";

        /// <summary>
        /// This is the only value in the class that contains a slash, dividing it into
        /// "Configuration" and "GetServerConfiguration"; every other value is a single word.
        /// </summary>
        public const string CONFIGURATION_GET_SERVER_CONFIGURATION = "Configuration/GetServerConfiguration";

        /// <summary>
        /// These cover root nodes, child nodes, operations and parameters. The constants only name
        /// the calls and fix no order among them.
        /// </summary>
        public const string CONNECTOR_METADATA_GET_ROOT_NODES = "ConnectorMetadataGetRootNodes";
        public const string CONNECTOR_METADATA_GET_CHILD_NODES = "ConnectorMetadataGetChildNodes";
        public const string CONNECTOR_METADATA_GET_OPERATIONS = "ConnectorMetadataGetOperations";
        public const string CONNECTOR_METADATA_GET_PARAMETERS = "ConnectorMetadataGetParameters";

        /// <summary>
        /// There are two generate-and-install names, one for REST connectors and one for
        /// web-service connectors, plus a compile name, and each is its own full string.
        /// </summary>
        public const string CONNECTOR_GENERATOR_GENERATE_AND_INSTALL_REST_CONNECTOR = "ConnectorGeneratorGenerateAndInstallRestConnector";
        public const string CONNECTOR_GENERATOR_COMPILE_PROJECT = "ConnectorGeneratorCompileProject";
        public const string CONNECTOR_GENERATOR_GENERATE_AND_INSTALL_WEB_SERVICE_CONNECTOR = "ConnectorGeneratorGenerateAndInstallWebServiceConnector";

        /// <summary>
        /// Portal monitoring values start with "PortalMonitoring" and stay distinct from the
        /// MONITORING_ values above, even where the rest of the name matches.
        /// </summary>
        public const string PORTAL_MONITORING_GET_APPLICATION_INSTANCE_HEADER = "PortalMonitoringGetApplicationInstanceHeader";
        public const string PORTAL_MONITORING_GET_APPLICATION_TASKS = "PortalMonitoringGetApplicationTasks";
        public const string PORTAL_MONITORING_GET_APPLICATIONS = "PortalMonitoringGetApplications";
        public const string PORTAL_MONITORING_GET_LOGINS_FOR_REASSIGNING = "PortalMonitoringGetLoginsForReassigning";
        public const string PORTAL_MONITORING_GET_MONITORING_APPLICATION_INSTANCES = "PortalMonitoringGetMonitoringApplicationInstances";
        public const string PORTAL_MONITORING_IS_SELECTED_USER_ALLOWED = "PortalMonitoringIsSelectedUserAllowed";
        public const string PORTAL_MONITORING_REASSIGN_TASK = "PortalMonitoringReassignTask";
        public const string PORTAL_MONITORING_REMOVE_TASK = "PortalMonitoringRemoveTask";

        /// <summary>
        /// The third of these names reuses the "AllRolesTreesDividedIntoSections" wording of the
        /// basic admin role-tree call, under the PortalUsersAccess prefix.
        /// </summary>
        public const string PORTAL_USERS_ACCESS_GET_ROLES = "PortalUsersAccessGetRoles";
        public const string PORTAL_USERS_ACCESS_GET_USER_LOGINS = "PortalUsersAccessGetUserLogins";
        public const string PORTAL_USERS_ACCESS_GET_ALL_ROLES_TREES_DIVIDED_INTO_SECTIONS = "PortalUsersAccessGetAllRolesTreesDividedIntoSections";

        public const string PORTAL_CONNECTORS_GET_DATABASE_CONNECTORS = "PortalConnectorsGetDatabaseConnectors";
        public const string PORTAL_CONNECTORS_GET_DATABASE_CONNECTOR_BY_NAME = "PortalConnectorsGetDatabaseConnectorByName";

        /// <summary>
        /// There are five workflow-item lookups: runnable items, machine items, all items, inbox
        /// items and items by parameter, each a separate string.
        /// </summary>
        public const string PORTAL_WORKFLOW_GET_RUNNABLE_WORKFLOW_ITEMS = "PortalWorkflowGetRunnableWorkflowItems";
        public const string PORTAL_WORKFLOW_GET_MACHINE_WORKFLOW_ITEMS = "PortalWorkflowGetMachineWorkflowItems";
        public const string PORTAL_WORKFLOW_GET_ALL_WORKFLOW_ITEMS = "PortalWorkflowGetAllWorkflowItems";
        public const string PORTAL_WORKFLOW_GET_ALL_INBOX_ITEMS = "PortalWorkflowGetAllInboxItems";
        public const string PORTAL_WORKFLOW_GET_WORKFLOW_ITEMS_BY_PARAMETER = "PortalWorkflowGetWorkflowItemsByParameter";

        /// <summary>
        /// The run-workflow variants share the "PortalExecutionRun" stem and differ by suffix:
        /// plain, with a table parameter, with a transient user, with table and record parameters,
        /// or for a machine workflow.
        /// </summary>
        public const string PORTAL_EXECUTION_RUN_WORKFLOW = "PortalExecutionRunWorkflow";
        public const string PORTAL_EXECUTION_RUN_WORKFLOW_WITH_TABLE_PARAM = "PortalExecutionRunWorkflowWithTableParam";
        public const string PORTAL_EXECUTION_RUN_WORKFLOW_WITH_TRANSIENT_USER = "PortalExecutionRunWorkflowWithTransientUser";
        public const string PORTAL_EXECUTION_RUN_WORKFLOW_WITH_TABLE_AND_RECORD_PARAMS = "PortalExecutionRunWorkflowWithTableAndRecordParams";
        public const string PORTAL_EXECUTION_RUN_MACHINE_WORKFLOW = "PortalExecutionRunMachineWorkflow";

        public const string PORTAL_EXECUTION_CREATE_SERVER_OBJECT = "PortalExecutionCreateServerObject";

        /// <summary>
        /// GET_WORKFLOW_DATA, GET_WORKFLOW_BINARY_DATA and GET_WORKFLOW_DATA_FIELD_NAMES share the
        /// "PortalDataSourceGetWorkflow" stem and differ only by the words that follow.
        /// </summary>
        public const string PORTAL_DATA_SOURCE_GET_DATA_SOURCE_WORKFLOW_CONFIG = "PortalDataSourceGetDataSourceWorkflowConfig";
        public const string PORTAL_DATA_SOURCE_GET_DATA_SOURCE_WORKFLOW_ITEMS = "PortalDataSourceGetDataSourceWorkflowItems";
        public const string PORTAL_DATA_SOURCE_GET_DATA_SOURCE_WORKFLOW_LIST = "PortalDataSourceGetDataSourceWorkflowList";
        public const string PORTAL_DATA_SOURCE_GET_WORKFLOW_DATA = "PortalDataSourceGetWorkflowData";
        public const string PORTAL_DATA_SOURCE_GET_WORKFLOW_BINARY_DATA = "PortalDataSourceGetWorkflowBinaryData";
        public const string PORTAL_DATA_SOURCE_GET_WORKFLOW_DATA_FIELD_NAMES = "PortalDataSourceGetWorkflowDataFieldNames";

        public const string PORTAL_FLOW_ENVIRONMENT_GET_PORTAL_MENUS = "PortalFlowEnvironmentGetPortalMenus";

        /// <summary>
        /// There are three installation-info names, for the portal, Portal2 and the web client.
        /// PORTAL_INFO and PORTAL2_INFO differ by one digit in both name and value.
        /// </summary>
        public const string COMPONENT_INSTALLATION_UPDATE_PORTAL_INFO = "ComponentInstallationUpdatePortalInfo";
        public const string COMPONENT_INSTALLATION_UPDATE_PORTAL2_INFO = "ComponentInstallationUpdatePortal2Info";
        public const string COMPONENT_INSTALLATION_UPDATE_WEB_CLIENT_INFO = "ComponentInstallationUpdateWebClientInfo";
    }
}
