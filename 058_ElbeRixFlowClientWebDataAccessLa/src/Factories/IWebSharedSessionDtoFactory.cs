/*
 * Builds a WebSharedSessionDto from a communication-layer SharedSession plus the language code the
 * client asked for.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Factories
{
    public interface IWebSharedSessionDtoFactory
    {
        WebSharedSessionDto CreateInstance( SharedSession basicSession, string clientLanguage );
    }
}
