/*
 * Serves workflow menus and an inbox configuration for the current session. Both handlers capture
 * the context on the request thread and run the workflow service call through Work inside
 * Task.Run, with true as Work's last argument. Each then blocks until that task completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Services;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Api
{
    public class WorkflowStackService : BaseService
    {
        private readonly IWebWorkflowService webWorkflowService;

        public WorkflowStackService(IWebWorkflowService webWorkflowService, ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
        {
            this.webWorkflowService = webWorkflowService ?? throw new ArgumentNullException(nameof(webWorkflowService));
        }

        public List<WebMenu> Get(MenusRequest menusRequest)
        {
            HttpContext context = GetCurrentContext();
            Task<List<WebMenu>> webTask = Task.Run(() => Work(context, async session =>
            {
                List<WebMenu> result = await this.webWorkflowService.GetMenus(session);
                // A null or empty Id returns every menu; otherwise only menus whose Id equals it
                // are kept, so an unknown Id gives an empty list.
                return !string.IsNullOrEmpty(menusRequest.Id) ? result.Where(x => x.Id.Equals(menusRequest.Id)).ToList() : result;
            }, true));
            // GetAwaiter().GetResult() waits and rethrows a failure unwrapped, so the Result read
            // that follows no longer blocks.
            webTask.GetAwaiter().GetResult();
            return webTask.Result;
        }

        public WebInboxConfiguration Get(InboxRequest inboxRequest)
        {
            var context = GetCurrentContext();
            // Same pattern as menus, but the lambda is not async and passes the inbox identity.
            Task<WebInboxConfiguration> webTask = Task.Run(() => Work(context, session => this.webWorkflowService.GetInbox(session, inboxRequest.InboxIdentity), true));
            webTask.GetAwaiter().GetResult();
            return webTask.Result;
        }
    }
}
