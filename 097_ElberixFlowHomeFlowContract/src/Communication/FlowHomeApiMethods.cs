/*
 * String constants naming the remote API operations, grouped into regions for licenses, office
 * users, time, crash reports, pin code, installation analytics and the authenticator. Because they
 * are const, their values are copied into each referencing assembly at compile time, so a change
 * to a value takes effect there only after that assembly is rebuilt.
 */
namespace Elberix.FlowHome.Flow.Contract.Communication
{
    public class FlowHomeApiMethods
    {
        #region License

        public const string ASK_DEMO_FLOW_SERVER_LICENSE_KEY = "AskDemoFlowServerLicenseKey";
        public const string ASK_AZURE_DEMO_FLOW_SERVER_LICENSE_KEY = "AskAzureDemoFlowServerLicenseKey";
        public const string CREATE_DEMO_FLOW_SERVER_LICENSE_DATA = "CreateDemoFlowServerLicenseData";
        public const string ASK_DEMO_FLOW_SERVER_LICENSE_EXTENSION = "AskDemoFlowServerLicenseExtension";
        public const string UPDATE_DEMO_FLOW_SERVER_LICENSE_DATA = "UpdateDemoFlowServerLicenseData";
        public const string CREATE_CUSTOMER_FLOW_SERVER_LICENSE_DATA = "CreateCustomerFlowServerLicenseData";
        public const string GENERATE_FLOW_SERVER_LICENSE_DATA = "GenerateFlowServerLicenseData";

        /// <summary>
        /// Kept apart from the other license names; the request and response types for this
        /// operation are marked Obsolete.
        /// </summary>
        public const string UPDATE_FLOW_SERVER_ADDRESS = "UpdateFlowServerAddress";
        #endregion

        #region Office

        public const string CREATE_OFFICE_USER_LICENSE_DATA = "CreateOfficeUserLicenseData";
        public const string DOWNLOAD_OFFICE_USER_LICENSE_DATA = "DownloadOfficeUserLicenseData";
        public const string DOWNLOAD_OFFLINE_OFFICE_USER_LICENSE_DATA = "DownloadOfflineOfficeUserLicenseData";
        public const string GET_OFFICE_USER_LICENSES = "GetOfficeUserLicenses";
        public const string ADD_OFFICE_USER_LICENSE = "AddOfficeUserLicense";
        public const string REMOVE_OFFICE_USER_LICENSE = "RemoveOfficeUserLicense";
        public const string UPDATE_OFFICE_USER_LICENSE = "UpdateOfficeUserLicense";

        #endregion

        #region Time

        public const string GET_CURRENT_TIME = "GetCurrentTime";

        #endregion

        #region CrashReports

        public const string CREATE_STUDIO_CRASH_REPORT = "CreateStudioCrashReport";

        #endregion

        #region PineCode

        /// <summary>
        /// The constant names carry a PINE_CODE_ prefix that the values lack: this value is just
        /// "GetServerAddress", and PINE_CODE_GET_SERVER_PIN's value is "GetServerPin".
        /// </summary>
        public const string PINE_CODE_GET_SERVER_ADDRESS = "GetServerAddress";
        public const string PINE_CODE_IS_PINE_CODE_SERVICE_ONLINE = "IsPineCodeServiceOnline";
        public const string PINE_CODE_GET_SERVER_PIN = "GetServerPin";

        #endregion

        #region Analytics

        public const string UPDATE_SERVER_INSTALLATION_INFO = "UpdateServerInstallationInfo";
        public const string UPDATE_PORTAL_INSTALLATION_INFO = "UpdatePortalInstallationInfo";
        /// <summary>
        /// Portal and Portal2 have separate operations, so these two values must stay distinct.
        /// </summary>
        public const string UPDATE_PORTAL2_INSTALLATION_INFO = "UpdatePortal2InstallationInfo";
        public const string UPDATE_WEB_CLIENT_INSTALLATION_INFO = "UpdateWebClientInstallationInfo";
        public const string UPDATE_STUDIO_INSTALLATION_INFO = "UpdateStudioInstallationInfo";

        #endregion

        #region Flow Authenticator

        /// <summary>
        /// Unlike the other values, this one has a path form, with a segment and a slash before the
        /// operation name.
        /// </summary>
        public const string AUTHENTICATOR_IS_CUSTOMER_REGISTERED = "FlowAuthenticator/IsCustomerRegistered";
        
        #endregion

    }
}
