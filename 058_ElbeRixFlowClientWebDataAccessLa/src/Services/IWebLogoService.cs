/*
 * Gets the logo as a string, taking a concrete WebSession.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    public interface IWebLogoService
    {
        string Get(WebSession webSession);
    }
}
