/*
 * Builds a WebInboxConfiguration view model from a runtime Inbox for the web layer.
 */
using ElbeRix.Flow.Client.Runtime.Menu;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Factories
{
    public interface IWebInboxConfigurationFactory
    {
        WebInboxConfiguration CreateInstance(Inbox inbox);
    }
}
