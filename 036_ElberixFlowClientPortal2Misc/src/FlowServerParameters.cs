/*
 * Holds the literal names of the headers and query parameters sent to the Flow Server and the
 * session service, so NcHeaderList and NcParameterList read them from one place instead of
 * repeating strings. Each property only returns its constant, so changing a value changes the name
 * on the wire for every list built afterwards.
 */
namespace Elberix.Flow.Client.Portal2.Misc
{
    /// <inheritdoc />
    public class FlowServerParameters : IFlowServerParameters
    {
        #region Params

        private const string sittingKey = "SITTING_KEY";
        private const string sessionKey = "SESSION_KEY";
        private const string secretToken = "SECRET_TOKEN";
        private const string languageCode = "LANGUAGE_CODE";
        /// <summary>
        /// The session service names differ from the Flow Server ones: "Language" and "User" here,
        /// versus LANGUAGE_CODE and USER_NAME.
        /// </summary>
        private const string sessionServiceLanguage = "Language";
        private const string userName = "USER_NAME";
        private const string sessonServiceUserName = "User";
        private const string workflowIdentity = "WORKFLOW_IDENTITY";
        private const string operatingSystem = "OPERATING_SYSTEM";
        private const string customPropertyName = "CUSTOM_PROPERTY_NAME";
        /// <summary>
        /// DEVICE_ID serves both naming sets and matches Headers.DeviceId.
        /// </summary>
        private const string deviceId = "DEVICE_ID";

        #endregion params

        /// <inheritdoc />
        public string SittingKey => sittingKey;

        /// <inheritdoc />
        public string SecretToken => secretToken;

        /// <inheritdoc />
        public string LanguageCode => languageCode;

        /// <inheritdoc />
        public string SessionServiceLanguage => sessionServiceLanguage;

        /// <inheritdoc />
        public string UserName => userName;

        /// <inheritdoc />
        public string SessonServiceUserName => sessonServiceUserName;

        /// <inheritdoc />
        public string WorkflowIdentity => workflowIdentity;

        /// <inheritdoc />
        public string OperatingSystem => operatingSystem;

        /// <inheritdoc />
        public string CustomPropertyName => customPropertyName;

        /// <inheritdoc />
        public string DeviceId => deviceId;

        /// <inheritdoc />
        public string SessionKey => sessionKey;
    }
}
