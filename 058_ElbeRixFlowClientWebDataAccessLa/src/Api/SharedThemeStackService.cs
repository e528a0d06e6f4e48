/*
 * Returns the banner, header and button colour hex codes from the active theme of the current web
 * session's flow session.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Api
{
    public class SharedThemeStackService : BaseService
    {
        public SharedThemeStackService(ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
        {
        }

        public WebSharedTheme Get(SharedThemeRequest request)
        {
            // This handler reads the session through GetWebSession directly instead of wrapping
            // the call in Work.
            IWebSession webSession = GetWebSession(GetCurrentContext());
            return new WebSharedTheme
            {
                ColorHexCodeBanner = webSession.CurrentFlowSession.ActiveTheme.ColorHexCodeBanner,
                ColorHexCodeHeader = webSession.CurrentFlowSession.ActiveTheme.ColorHexCodeHeader,
                ColorHexCodeButton = webSession.CurrentFlowSession.ActiveTheme.ColorHexCodeButton
            };
        }
    }
}
