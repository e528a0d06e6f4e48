/*
 * Declares asynchronous lookups that fetch a web session's menus, the header of a workflow by
 * identity, and an inbox's configuration by identity.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
    using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IWebWorkflowService
    {
        Task<List<WebMenu>> GetMenus(IWebSession webSession);
        Task<WebWorkflowHeader> GetHeader(IWebSession session, string workflowIdentity);
        Task<WebInboxConfiguration> GetInbox(IWebSession session, string inboxIdentity);
    }
}
