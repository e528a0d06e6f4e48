namespace ElbeRix.Flow.Communication
{
    /// <summary>
    /// Contains query string keys as constant strings
    /// The query string keys are used to ensure that the host queries the parameters
    /// that the client requires
    /// </summary>
    public static class QueryStringKeys
    {
        /// <summary>
        /// Number of the option for network performance measurements
        /// </summary>
        public const string KEY_TIME_MEASUREMENT_NETWORK_OPTION = "TIME_MEASUREMENT_NETWORK_OPTION";
        /// <summary>
        ///  Name of the user
        /// </summary>
        public const string KEY_USER_NAME = "USER_NAME";
        /// <summary>
        ///  Type of the client
        /// </summary>
        public const string KEY_CLIENT_TYPE = "CLIENT_TYPE";
        /// <summary>
        ///  Session Key
        /// </summary>
        public const string KEY_SESSION_KEY = "SESSION_KEY";
        /// <summary>
        /// Sitting Key
        /// </summary>
        public const string KEY_SITTING_KEY = "SITTING_KEY";
        /// <summary>
        /// Secret token
        /// </summary>
        public const string KEY_SECRET_TOKEN = "SECRET_TOKEN";
        /// <summary>
        /// Workflow version
        /// </summary>
        public const string KEY_WORKFLOW_VERSION = "WORKFLOW_VERSION";
        /// <summary>
        /// Task Id
        /// </summary>
        public const string KEY_CONNECTOR_TASK_ID = "CONNECTOR_TASK_ID";
        /// <summary>
        /// SuitCase Id
        /// </summary>
        public const string KEY_SUITCASE_ID = "SUITCASE_ID";
        /// <summary>
        /// Suitcase instance Id
        /// </summary>
        public const string KEY_SUITCASE_INSTANCE_ID = "SUITCASE_INSTANCE_ID";
        /// <summary>
        /// Execution Id
        /// </summary>
        public const string KEY_EXECUTION_ID = "EXECUTION_ID";
        /// <summary>
        /// Related process Id
        /// </summary>
        public const string KEY_PROCESS_ID = "PROCESS_ID";
        /// <summary>
        /// Handover Id
        /// </summary>
        public const string KEY_HANDOVER_ID = "HANDOVER_ID";
        /// <summary>
        /// Type of the user
        /// </summary>
        public const string KEY_USER_TYPE = "USER_TYPE";
        /// <summary>
        /// Group
        /// </summary>
        public const string KEY_GROUP_KEY = "GROUP";
        /// <summary>
        /// Device token
        /// </summary>
        public const string KEY_DEVICE_TOKEN = "DEVICE_TOKEN";
        /// <summary>
        /// Device Id
        /// </summary>
        public const string KEY_DEVICE_ID = "DEVICE_ID";
        /// <summary>
        /// The name of the device.
        /// </summary>
        public const string KEY_DEVICE_NAME = "DEVICE_NAME";
        /// <summary>
        /// [LEGACY]
        /// The user wants to log out all other clients.
        /// </summary>
        public const string KEY_SLIM_LOGIN = "SLIM_LOGIN";
        /// <summary>
        /// Client Operating system
        /// </summary>
        public const string KEY_OPERATING_SYSTEM = "OPERATING_SYSTEM";
        /// <summary>
        /// Server object id, when expecting an object from the server - not the user
        /// </summary>
        public const string KEY_ADMIN_SERVER_OBJECT_ID = "ADMIN_SERVER_OBJECT_ID";
        /// <summary>
        /// Server object version id
        /// </summary>
        public const string KEY_ADMIN_SERVER_OBJECT_VERSION_ID = "ADMIN_SERVER_OBJECT_VERSION_ID";
        /// <summary>
        /// Server object version source id
        /// </summary>
        public const string KEY_ADMIN_SERVER_OBJECT_VERSION_SOURCE_ID = "ADMIN_SERVER_OBJECT_VERSION_SOURCE_ID";
        /// <summary>
        /// Flag to indicate whether a new version should be created
        /// </summary>
        public const string KEY_ADMIN_FORCE_CREATE_VERSION = "ADMIN_FORCE_CREATE_VERSION";
        /// <summary>
        /// Commit message
        /// </summary>
        public const string KEY_ADMIN_COMMIT_MESSAGE = "ADMIN_COMMIT_MESSAGE";
        /// <summary>
        /// Machine user
        /// </summary>
        public const string KEY_ADMIN_MACHINE_USER = "ADMIN_MACHINE_USER";
        /// <summary>
        /// Parameter to holder icon name to change icon
        /// </summary>
        public const string KEY_ICON_NAME = "ICON_NAME";
        /// <summary>
        /// Parameter to send segment arguments to execution context
        /// </summary>
        public const string KEY_ARGUMENTS = "ARGUMENTS";
        /// <summary>
        /// Opens the form in a special mode for interpreting a serialized treasure.
        /// </summary>
        public const string KEY_TREASURE_GUID = "TREASURE_GUID";
        /// <summary>
        /// Opening work from a checkpoint
        /// </summary>
        public const string KEY_CHECKPOINT_FROM = "CHECKPOINT_FROM";
        /// <summary>
        /// Sent with a request to say whether archived data is wanted; the key text must match on
        /// client and host, so renaming the value breaks older peers.
        /// </summary>
        public const string KEY_WITH_ARCHIVE = "WITH_ARCHIVE";
        /// <summary>
        /// Property name
        /// </summary>
        public const string KEY_CUSTOM_PROPERTY_NAME = "CUSTOM_PROPERTY_NAME";
        /// <summary>
        /// Language ID
        /// </summary>
        public const string KEY_LANGUAGE_CODE = "LANGUAGE_CODE";
        /// <summary>
        /// Menu configuration ID
        /// </summary>
        public const string KEY_MENU_CONFIG_ID = "MENU_CONFIG_ID";
        /// <summary>
        /// Workflow Id and Version Id
        /// </summary>
        public const string KEY_WORKFLOW_IDENTITY = "WORKFLOW_IDENTITY";
        /// <summary>
        /// Subscriber Id
        /// </summary>
        public const string KEY_SUBCRIPTION_SUBSCRIBER_ID = "SUBSCRIBER_ID";
        /// <summary>
        /// Shared Sync Source
        /// </summary>
        public const string KEY_SHARED_SYNC_SOURCE = "SHARED_SYNC_SOURCE";
        /// <summary>
        /// Carries the identity of a theme; like every key here, only the string value travels, so
        /// the constant name may change but the text may not.
        /// </summary>
        public const string KEY_THEME_IDENTITY = "THEME_IDENTITY";
        /// <summary>
        /// Carries several identities in one parameter; how they are joined is decided by the code
        /// that writes and reads it.
        /// </summary>
        public const string KEY_IDENTITIES = "IDENTITIES";
        /// <summary>
        /// Application Package Id
        /// </summary>
        public const string KEY_APPLICATION_PACKAGE_IDENTITY = "APPLICATION_PACKAGE_IDENTITY";
        /// <summary>
        /// Application Package Folder Id
        /// </summary>
        public const string KEY_APPLICATION_PACKAGE_FOLDER_IDENTITY = "KEY_APPLICATION_PACKAGE_FOLDER_IDENTITY";
        /// <summary>
        /// current folder identifier
        /// </summary>
        public const string KEY_CURRENT_FOLDER_IDENTIFIER = "CURRENT_FOLDER_IDENTIFIER";
        /// <summary>
        /// Connector Type
        /// </summary>
        public const string KEY_CONNECTOR_TYPE = "CONNECTOR_TYPE";
        /// <summary>
        /// Create new application package while importing application package
        /// </summary>
        public const string KEY_CREATE_NEW_PACKAGE = "CREATE_NEW_PACKAGE";
        /// <summary>
        /// Included data source items in the application package
        /// </summary>
        public const string KEY_INCLUDE_DATA_SOURCE_ITEMS = "INCLUDE_DATA_SOURCE_ITEMS";
        /// <summary>
        /// Connector name
        /// </summary>
        public const string KEY_CONNECTOR_NAME = "CONNECTOR_NAME";
        /// <summary>
        /// Connector Id
        /// </summary>
        public const string KEY_CONNECTOR_ID = "CONNECTOR_ID";
        /// <summary>
        /// Connector Service Id
        /// </summary>
        public const string KEY_CONNECTOR_SERVICE_ID = "CONNECTOR_SERVICE_ID";
        /// <summary>
        /// Open Id
        /// </summary>
        public const string KEY_USE_OPEN_ID = "USE_OPEN_ID";
        /// <summary>
        /// Lower version of Connector task while migrating
        /// </summary>
        public const string KEY_CONNECTOR_TASK_MIGRATE_FROM_VERSION = "CONNECTOR_TASK_MIGRATE_FROM_VERSION";
        /// <summary>
        /// Roles
        /// </summary>
        public const string KEY_ROLE = "ROLE";
        /// <summary>
        /// Request user details
        /// </summary>
        public const string KEY_REQUEST_USER_ID = "REQUEST_USER_ID";
        /// <summary>
        /// Is First call
        /// </summary>
        public const string KEY_IS_FIRST_CALL = "IS_FIRST_CALL";
    }
}
