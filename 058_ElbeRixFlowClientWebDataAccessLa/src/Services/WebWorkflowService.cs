/*
 * Builds menu, workflow header and inbox view models for a web session. Each call is timed under
 * its own RootTimeMeasurement name and run through the session's Work call. The session's menu
 * data is the shared source: GetMenus and GetInbox reload menus and executions on every call,
 * while GetHeader reloads only when the cached menus lack the requested workflow. The three
 * injected factories turn the found menu, workflow or inbox into its view model.
 */
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Factories;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    public class WebWorkflowService : IWebWorkflowService
    {
        private readonly IWebMenuFactory webMenuFactory;
        private readonly IWebWorkflowHeaderFactory webWorkflowHeaderFactory;
        private readonly IWebInboxConfigurationFactory webInboxConfigurationFactory;

        public WebWorkflowService(IWebMenuFactory webMenuFactory, IWebWorkflowHeaderFactory webWorkflowHeaderFactory, IWebInboxConfigurationFactory webInboxConfigurationFactory)
        {
            this.webMenuFactory = webMenuFactory ?? throw new ArgumentNullException(nameof(webMenuFactory));
            this.webWorkflowHeaderFactory = webWorkflowHeaderFactory ?? throw new ArgumentNullException(nameof(webWorkflowHeaderFactory));
            this.webInboxConfigurationFactory = webInboxConfigurationFactory ?? throw new ArgumentNullException(nameof(webInboxConfigurationFactory));
        }

        public Task<List<WebMenu>> GetMenus(IWebSession webSession)
        {
            return RootTimeMeasurement.MeasureAsync("WEB_GET_MENUS", measurement =>
            {
                return webSession.Work(async session =>
                {
                    await session.ReloadMenusAndExecutions(measurement).ConfigureAwait(false);
                    // Produces one view model per workflow menu, in the order the session holds
                    // them.
                    return session.Menus.Menus.Select(workflowMenu => webMenuFactory.CreateInstance(workflowMenu)).ToList();
                });
            });
        }

        public Task<WebWorkflowHeader> GetHeader(IWebSession webSession, string workflowIdentity)
        {
            return RootTimeMeasurement.MeasureAsync("WEB_GET_HEADER", measurement =>
            {
                return webSession.Work(async session =>
                {
                    // Guid.Parse sits inside the predicate, so it runs for each workflow compared,
                    // and a malformed identity throws FormatException once the list is non-empty.
                    var workflow = session.Menus.AllStartableWorkflows.FirstOrDefault(w => w.Identity.Equals(Guid.Parse(workflowIdentity)));

                    if (workflow == null)
                    {
                        await session.ReloadMenusAndExecutions(measurement).ConfigureAwait(false);

                        workflow = session.Menus.AllStartableWorkflows.FirstOrDefault(w => w.Identity.Equals(Guid.Parse(workflowIdentity)));
                    }

                    // If the workflow is still missing after the reload, the factory receives
                    // null.
                    return webWorkflowHeaderFactory.CreateInstance(workflow);
                });
            });
        }

        public Task<WebInboxConfiguration> GetInbox(IWebSession webSession, string inboxIdentity)
        {
            return RootTimeMeasurement.MeasureAsync("WEB_GET_INBOX", measurement =>
            {
                return webSession.Work(async session =>
                {
                    await session.ReloadMenusAndExecutions(measurement).ConfigureAwait(false);
                    // new Guid is evaluated for each inbox compared, so a malformed identity
                    // throws once any inbox exists. An identity with no match hands null to the
                    // factory.
                    var inbox = session.Menus.AllInboxes.FirstOrDefault(x => x.Identifier == new Guid(inboxIdentity));
                    return webInboxConfigurationFactory.CreateInstance(inbox);
                });
            });
        }
    }
}
