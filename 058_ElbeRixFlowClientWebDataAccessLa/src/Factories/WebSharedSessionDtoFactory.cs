using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Communication.DC;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Factories
{
    /// <summary>
    /// A factory to constract a <see cref="WebSharedSessionDto"/> instance from a <see cref="SharedSession"/>.
    /// </summary>
    public class WebSharedSessionDtoFactory : IWebSharedSessionDtoFactory
    {
        /// <summary>
        /// Copies the shared session into the web DTO. The keys are turned into strings for the
        /// client.
        /// </summary>
        public WebSharedSessionDto CreateInstance(SharedSession basicSession, string clientLanguage)
        {
            var session = new WebSharedSessionDto
                              {
                                  SessionKey = basicSession.SessionKey.ToString(),
                                  SittingKey = basicSession.SittingKey.ToString(),
                                  UserName = basicSession.UserFullName,
                                  User = basicSession.Login,
                                  Culture = basicSession.Culture,
								  LanguageCode = basicSession.LanguageCode,
                                  AccessLevel = basicSession.AccessLevel,
                                  IsPublic = basicSession.IsPublic,
                                  AdSynced = basicSession.AdSynced
                              };

            // если не смогли получить код языка из сессии, то используем язык использованный для запуска
            if (string.IsNullOrEmpty(session.LanguageCode))
            {
                // When the session carries no language code, the language the client was started
                // with is used instead.
                session.LanguageCode = clientLanguage;
            }

            return session;
        }
    }
}
