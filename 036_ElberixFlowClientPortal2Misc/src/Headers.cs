/*
 * Names of the request headers, kept in step with FlowServerParameters: SITTING_KEY, SESSION_KEY
 * and DEVICE_ID are the same strings, and User and Language match its session service variants, so
 * both classes must change together.
 */
namespace Elberix.Flow.Client.Portal2.Misc
{
    public class Headers : IHeaders
    {
        #region Params

        private const string sittingKey = "SITTING_KEY";
        private const string sessionKey = "SESSION_KEY";
        private const string language = "Language";
        private const string user = "User";
        private const string deviceId = "DEVICE_ID";

        #endregion params

        /// <inheritdoc />
        public string SittingKey => sittingKey;

        /// <inheritdoc />
        public string SessionKey => sessionKey;

        /// <inheritdoc />
        public string User => user;

        /// <inheritdoc />
        public string Language => language;

        /// <inheritdoc />
        public string DeviceId => deviceId;
    }
}
