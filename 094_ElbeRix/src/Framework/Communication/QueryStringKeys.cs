/*
 * Holds the key names used in query strings, so every side of a request spells them the same way.
 * Most values equal the constant name without its KEY_ prefix. Because these are const, each value
 * is copied into every assembly that uses it at compile time, so changing a value means rebuilding
 * those assemblies too. Match keys by their values, which differ from the name pattern in the
 * cases noted below.
 */
namespace ElbeRix.Framework.Communication
{
	public static class QueryStringKeys
	{
		public const string KEY_TIME_MEASUREMENT_NETWORK_OPTION = "TIME_MEASUREMENT_NETWORK_OPTION";
		public const string KEY_USER_NAME = "USER_NAME";
		public const string KEY_CLIENT_TYPE = "CLIENT_TYPE";
		public const string KEY_SESSION_KEY = "SESSION_KEY";
		public const string KEY_SITTING_KEY = "SITTING_KEY";
		public const string KEY_SECRET_TOKEN = "SECRET_TOKEN";
		public const string KEY_WORKFLOW_VERSION = "WORKFLOW_VERSION";
		public const string KEY_CONNECTOR_TASK_ID = "CONNECTOR_TASK_ID";
		public const string KEY_SUITCASE_ID = "SUITCASE_ID";
		public const string KEY_SUITCASE_INSTANCE_ID = "SUITCASE_INSTANCE_ID";
		public const string KEY_EXECUTION_ID = "EXECUTION_ID";
		public const string KEY_PROCESS_ID = "PROCESS_ID";
		public const string KEY_HANDOVER_ID = "HANDOVER_ID";
		public const string KEY_USER_TYPE = "USER_TYPE";
		/// <summary>
		/// The value sent is GROUP, not GROUP_KEY as the constant name would suggest.
		/// </summary>
		public const string KEY_GROUP_KEY = "GROUP";
		public const string KEY_DEVICE_TOKEN = "DEVICE_TOKEN";
		public const string KEY_DEVICE_ID = "DEVICE_ID";
		public const string KEY_DEVICE_NAME = "DEVICE_NAME";
		public const string KEY_OPERATING_SYSTEM = "OPERATING_SYSTEM";
		public const string KEY_ADMIN_SERVER_OBJECT_ID = "ADMIN_SERVER_OBJECT_ID";
		public const string KEY_ADMIN_SERVER_OBJECT_VERSION_ID = "ADMIN_SERVER_OBJECT_VERSION_ID";
		public const string KEY_ADMIN_SERVER_OBJECT_VERSION_SOURCE_ID = "ADMIN_SERVER_OBJECT_VERSION_SOURCE_ID";
		public const string KEY_ADMIN_FORCE_CREATE_VERSION = "ADMIN_FORCE_CREATE_VERSION";
		public const string KEY_ADMIN_COMMIT_MESSAGE = "ADMIN_COMMIT_MESSAGE";
		public const string KEY_ADMIN_MACHINE_USER = "ADMIN_MACHINE_USER";
		public const string KEY_ICON_NAME = "ICON_NAME";
		public const string KEY_ARGUMENTS = "ARGUMENTS";
		public const string KEY_TREASURE_GUID = "TREASURE_GUID";
		public const string KEY_CHECKPOINT_FROM = "CHECKPOINT_FROM";
		public const string KEY_WITH_ARCHIVE = "WITH_ARCHIVE";
		public const string KEY_CUSTOM_PROPERTY_NAME = "CUSTOM_PROPERTY_NAME";
		public const string KEY_LANGUAGE_CODE = "LANGUAGE_CODE";
		public const string KEY_MENU_CONFIG_ID = "MENU_CONFIG_ID";
		public const string KEY_WORKFLOW_IDENTITY = "WORKFLOW_IDENTITY";
		/// <summary>
		/// The value is SUBSCRIBER_ID alone, without the SUBCRIPTION part of the constant name.
		/// </summary>
		public const string KEY_SUBCRIPTION_SUBSCRIBER_ID = "SUBSCRIBER_ID";
		public const string KEY_SHARED_SYNC_SOURCE = "SHARED_SYNC_SOURCE";
		public const string KEY_THEME_IDENTITY = "THEME_IDENTITY";
		public const string KEY_IDENTITIES = "IDENTITIES";
		public const string KEY_APPLICATION_PACKAGE_IDENTITY = "APPLICATION_PACKAGE_IDENTITY";

		/// <summary>
		/// Unlike every other value in this class, this one keeps the KEY_ prefix, so the string
		/// sent is the full constant name.
		/// </summary>
		public const string KEY_APPLICATION_PACKAGE_FOLDER_IDENTITY =
			"KEY_APPLICATION_PACKAGE_FOLDER_IDENTITY";

        public const string KEY_CURRENT_FOLDER_IDENTIFIER = "CURRENT_FOLDER_IDENTIFIER";

        public const string KEY_CONNECTOR_TYPE = "CONNECTOR_TYPE";
	}
}
