/*
 * Fixed implementation of the header-name set: each property returns one private string constant,
 * so the names are the same for every instance. Portal2SessionServiceRequestBuilder uses these
 * values as the keys of the headers it adds, so editing a constant changes the header names the
 * server receives.
 */
namespace Elberix.Flow.Client.Portal2.Misc
{
    public class Portal2SessionServiceParameters : IPortal2SessionServiceParameters
    {
        private const string sittingKey = "SITTING_KEY";
        private const string userName = "User";
        private const string sessionKey = "SESSION_KEY";
        private const string language = "Language";
        private const string deviceId = "DEVICE_ID";

        public string SittingKey
        {
            get
            {
                return sittingKey;
            }
        }
        public string SessionKey
        {
            get
            {
                return sessionKey;
            }
        }
        public string UserName
        {
            get
            {
                return userName;
            }
        }
        public string Language
        {
            get
            {
                return language;
            }
        }
        public string DeviceId {

            get { return deviceId; }
        }
    }
}
