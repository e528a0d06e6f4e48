/*
 * String-only carrier for session key, sitting key, language and user values.
 */
namespace Elberix.Flow.Client.Portal2.Web.Api.Models.Authentication
{
    public class SessionData
    {
        public string SessionKey { get; set; }

        public string SittingKey { get; set; }

        public string Language { get; set; }

        public string User { get; set; }
    }
}
