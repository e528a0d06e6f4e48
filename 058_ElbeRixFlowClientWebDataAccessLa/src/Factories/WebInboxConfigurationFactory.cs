/*
 * Turns a runtime inbox into its web view model by copying the inbox's display fields and
 * converting each resumable workflow through the injected execution-info factory. A null inbox
 * gives an empty configuration instead of an exception.
 */
using System;
using System.Linq;
using ElbeRix.Flow.Client.Runtime.Menu;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Factories
{
    public class WebInboxConfigurationFactory : IWebInboxConfigurationFactory
    {
        private readonly IWebInboxExecutionInfoFactory webInboxExecutionInfoFactory;

        public WebInboxConfigurationFactory(IWebInboxExecutionInfoFactory webInboxExecutionInfoFactory)
        {
            if (webInboxExecutionInfoFactory == null)
            {
                throw new ArgumentNullException("webInboxExecutionInfoFactory");
            }
            this.webInboxExecutionInfoFactory = webInboxExecutionInfoFactory;
        }

        public WebInboxConfiguration CreateInstance(Inbox inbox)
        {
            if (inbox == null)
            {
                // An empty configuration lets the caller bind the result without first checking
                // for a missing inbox.
                return new WebInboxConfiguration();
            }
            
            // Resumable workflows map one to one, in source order, and ToList builds the list
            // right away.
            return new WebInboxConfiguration
            {
                Color = inbox.Color,
                IconString = inbox.IconString,
                Identifier = inbox.Identifier,
                Title = inbox.Title,
                Description = inbox.Description,
                WebExecutionInfos = inbox.ResumableWorkflows.Select(item => webInboxExecutionInfoFactory.CreateInstance(item)).ToList()
            };
        }
    }
}
