/*
 * Defines the names under which timed operations are measured, and a switch with two settings for
 * network time measurement. The value of each constant identifies its measurement, so two
 * constants with equal values cannot be told apart by anything that compares the strings. Most
 * values repeat the constant name in upper snake case, and the exceptions are noted below. Being
 * const, the values are copied into every assembly that uses them at compile time.
 */
using ElbeRix.Framework.Communication;
using ElbeRix.Framework.Predefined;

namespace ElbeRix.Framework.Diagnostic
{
	/// <summary>
	/// None and Full are the only settings; None, as member zero, is also the value of any field of
	/// this type left unset.
	/// </summary>
	public enum TimeMeasurementNetworkOption
	{
		None,
		Full
	}

	public static class PerformanceMeasurementKeys
	{
		public const string EMPTY_KEY = "EMPTY_KEY";
		public const string GET_EXTERNAL_CREDENTIALS = "GET_EXTERNAL_CREDENTIALS";
		public const string START_SESSION = "START_SESSION";
		public const string RESTORE_SESSION = "RESTORE_SESSION";
		public const string TAKE_BACK_SITTING = "TAKE_BACK_SITTING";
		public const string LOG_OUT = "LOG_OUT";
		public const string RELOAD_MENU_CONFIGURATIONS = "RELOAD_MENU_CONFIGURATIONS";
		public const string RELOAD_WORKFLOWS = "RELOAD_WORKFLOWS";
		public const string RELOAD_HANDOVER_HELP_REQUEST_STATUSES = "RELOAD_HANDOVER_HELP_REQUEST_STATUSES";
		public const string DOWNLOAD_OFFLINE_WORKFLOWS = "DOWNLOAD_OFFLINE_WORKFLOWS";
		public const string RELOAD_EXECUTIONS = "RELOAD_EXECUTIONS";
		public const string RELOAD_SUITCASES = "RELOAD_SUITCASES";
		public const string REFRESH_HOLD_STATUS = "REFRESH_HOLD_STATUS";
		public const string JOIN_TRACKS = "JOIN_TRACKS";
		public const string START_WORKFLOW = "START_WORKFLOW";
		public const string START_PROCESS = "START_PROCESS";
		public const string SUPPLY_WORKFLOW = "SUPPLY_WORKFLOW";
		public const string HANDOVER_EXECUTION = "HANDOVER_EXECUTION";
		public const string FINISH_HANDOVER_EXECUTION = "FINISH_HANDOVER_EXECUTION";
		public const string TAKE_EXECUTION = "TAKE_EXECUTION";
		public const string TAKE_SEED = "TAKE_SEED";
		public const string DOWNLOAD_TREASURE = "DOWNLOAD_TREASURE";
		public const string UPLOAD_TREASURE = "UPLOAD_TREASURE";
		public const string REPORT_CHECKPOINT = "REPORT_CHECKPOINT";
		public const string REGISTER_LOGPOINT = "REGISTER_LOGPOINT";

		public const string REQUEST_HELP = "REQUEST_HELP";

		public const string GET_HELP_REQUEST_FOR_PROCESS_IDENTITY = "GET_HELP_REQUEST_FOR_PROCESS_IDENTITY";
		public const string DELETE_HELP = "DELETE_HELP";
		public const string GET_HELP_REQUEST_UPDATED_PROPERTIES = "GET_HELP_REQUEST_UPDATED_PROPERTIES";
		public const string GET_HELP_REQUEST_RESPONSE_COMMENT = "GET_HELP_REQUEST_RESPONSE_COMMENT";
		public const string DELETE_HELP_ON_SESSION_CLOSE = "DELETE_HELP_ON_SESSION_CLOSE";
		/// <summary>
		/// Unlike its neighbours, this value is PascalCase text rather than the constant name in
		/// upper snake case.
		/// </summary>
		public const string RUNTIME_GET_APPLICATION_PACKAGE_ID = "GetApplicationPackageId";
		public const string MOVE_FORWARD = "MOVE_FORWARD";
		public const string WALK_NEXT = "WALK_NEXT";
		public const string NETWORK_CALL = "NETWORK_CALL";
		public const string NETWORK_ATTEMPT = "NETWORK_ATTEMPT";
		public const string SERVER_API_METHOD = "SERVER_API_METHOD";
		public const string UPDATE_DEVICE_TOKEN = "UPDATE_DEVICE_TOKEN";
		public const string RUN_MACHINE_WORKFLOW = "RUN_MACHINE_WORKFLOW";
		public const string FILL_SUITCASE = "FILL_SUITCASE";

		/// <summary>
		/// One key per connector kind for timing the execution of a connector task.
		/// </summary>
		public const string DATABASE_CONNECTOR_TASK_EXECUTE = "DATABASE_CONNECTOR_TASK_EXECUTE";
		public const string M3_CONNECTOR_TASK_EXECUTE = "M3_CONNECTOR_TASK_EXECUTE";
		public const string SAP_CONNECTOR_TASK_EXECUTE = "SAP_CONNECTOR_TASK_EXECUTE";
		public const string NICELABEL_CONNECTOR_TASK_EXECUTE = "NICELABEL_CONNECTOR_TASK_EXECUTE";
		public const string GENERATETEXT_CONNECTOR_TASK_EXECUTE = "GENERATETEXT_CONNECTOR_TASK_EXECUTE";
		public const string MAXIMO_CONNECTOR_TASK_EXECUTE = "MAXIMO_CONNECTOR_TASK_EXECUTE";
		/// <summary>
		/// Its value is the same string as MAXIMO_CONNECTOR_TASK_EXECUTE, so both constants produce
		/// one and the same key.
		/// </summary>
		public const string MAXIMOGENERIC_CONNECTOR_TASK_EXECUTE = "MAXIMO_CONNECTOR_TASK_EXECUTE";
		public const string DYNAMICS_CRM_CONNECTOR_TASK_EXECUTE = "DYNAMICS_CRM_CONNECTOR_TASK_EXECUTE";
		public const string XML_FILE_CONNECTOR_TASK_EXECUTE = "XML_FILE_CONNECTOR_TASK_EXECUTE";

		public const string WEB_GET_MENUS = "WEB_GET_MENUS";
        public const string WEB_GET_HEADER = "WEB_GET_HEADER";

        public const string WEB_GET_INBOX = "WEB_GET_INBOX";

		public const string PORTAL_GET_APPLICATIONS = "PORTAL_GET_APPLICATIONS";

		public const string PORTAL_GET_APPLICATIONS_INSTANCES =
			"PORTAL_GET_APPLICATIONS_INSTANCES";

		/// <summary>
		/// The value uses APPLICATION_TASKS in the singular, so it differs from the constant name.
		/// </summary>
		public const string PORTAL_GET_APPLICATIONS_TASKS = "PORTAL_GET_APPLICATION_TASKS";
	}
}
