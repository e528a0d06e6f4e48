/*
 * Session data for the client: session and sitting keys, user name and user strings, culture and
 * language code, access level, and AdSynced and IsPublic flags.
 */
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels
{
    public class WebSharedSessionDto
    {
        public string SessionKey { get; set; }
        public bool AdSynced { get; set; }
        public string SittingKey { get; set; }
        public string UserName { get; set; }
        public string User { get; set; }

        public string Culture { get; set; }
        public string LanguageCode { get; set; }
        public SharedAccessLevel AccessLevel { get; set; }
        public bool IsPublic { get; set; }
    }
}
