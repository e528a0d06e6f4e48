/*
 * Defines string constants that name the operations of the Flow Home service. They fall into
 * groups: server licenses, office user licenses, current time, crash reports, pin code lookups,
 * installation info and the authenticator.
 */
namespace Elberix.Flow.Home.Communication
{
    /// <summary>
    /// Each member is a C# const, so its value is copied into every assembly that references it,
    /// and changing a value means rebuilding those callers too.
    /// </summary>
    public class FlowHomeApiMethods
    {
        public const string ASK_DEMO_FLOW_SERVER_LICENSE_KEY = "AskDemoFlowServerLicenseKey";
        public const string ASK_AZURE_DEMO_FLOW_SERVER_LICENSE_KEY = "AskAzureDemoFlowServerLicenseKey";
        public const string CREATE_DEMO_FLOW_SERVER_LICENSE_DATA = "CreateDemoFlowServerLicenseData";
        public const string ASK_DEMO_FLOW_SERVER_LICENSE_EXTENSION = "AskDemoFlowServerLicenseExtension";
        public const string UPDATE_DEMO_FLOW_SERVER_LICENSE_DATA = "UpdateDemoFlowServerLicenseData";
        public const string CREATE_CUSTOMER_FLOW_SERVER_LICENSE_DATA = "CreateCustomerFlowServerLicenseData";
        public const string GENERATE_FLOW_SERVER_LICENSE_DATA = "GenerateFlowServerLicenseData";
        public const string UPDATE_FLOW_SERVER_ADDRESS = "UpdateFlowServerAddress";

        public const string CREATE_OFFICE_USER_LICENSE_DATA = "CreateOfficeUserLicenseData";
        public const string DOWNLOAD_OFFICE_USER_LICENSE_DATA = "DownloadOfficeUserLicenseData";
        public const string DOWNLOAD_OFFLINE_OFFICE_USER_LICENSE_DATA = "DownloadOfflineOfficeUserLicenseData";
        public const string GET_OFFICE_USER_LICENSES = "GetOfficeUserLicenses";
        public const string ADD_OFFICE_USER_LICENSE = "AddOfficeUserLicense";
        public const string REMOVE_OFFICE_USER_LICENSE = "RemoveOfficeUserLicense";
        public const string UPDATE_OFFICE_USER_LICENSE = "UpdateOfficeUserLicense";

        public const string GET_CURRENT_TIME = "GetCurrentTime";

        public const string CREATE_STUDIO_CRASH_REPORT = "CreateStudioCrashReport";

        /// <summary>
        /// These three constant names carry a PINE_CODE_ prefix but their values do not, so the
        /// value sent is just the bare operation name.
        /// </summary>
        public const string PINE_CODE_GET_SERVER_ADDRESS = "GetServerAddress";
        public const string PINE_CODE_IS_PINE_CODE_SERVICE_ONLINE = "IsPineCodeServiceOnline";
        public const string PINE_CODE_GET_SERVER_PIN = "GetServerPin";

        public const string UPDATE_SERVER_INSTALLATION_INFO = "UpdateServerInstallationInfo";
        public const string UPDATE_PORTAL_INSTALLATION_INFO = "UpdatePortalInstallationInfo";
        public const string UPDATE_PORTAL2_INSTALLATION_INFO = "UpdatePortal2InstallationInfo";
        public const string UPDATE_WEB_CLIENT_INSTALLATION_INFO = "UpdateWebClientInstallationInfo";
        public const string UPDATE_STUDIO_INSTALLATION_INFO = "UpdateStudioInstallationInfo";

        /// <summary>
        /// Unlike the other values, this one has a segment and a slash in front of the operation
        /// name.
        /// </summary>
        public const string AUTHENTICATOR_IS_CUSTOMER_REGISTERED = "FlowAuthenticator/IsCustomerRegistered";
    }
}
