using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Runtime.Menu;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu;
using System;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Factories
{
    /// <summary>
    /// Factory to construct IWebMenuItem instances.
    /// </summary>
    public class WebMenuItemFactory : IWebMenuWorkflowItemFactory
    {
        readonly IWebWorkflowHeaderFactory _webWorkflowHeaderFactory;
        readonly IWebInboxConfigurationFactory _webInboxConfigurationFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="WebMenuItemFactory"/> class.
        /// </summary>
        /// <param name="webWorkflowHeaderFactory">The  web workflow header factory.</param>
        /// <param name="webInboxConfigurationFactory">The web inbox configuration factory.</param>
        /// <exception cref="System.ArgumentNullException">
        /// Is raised when <see cref="IWebWorkflowHeaderFactory"/> or <see cref="IWebInboxConfigurationFactory"/> are null.
        /// </exception>
        public WebMenuItemFactory(IWebWorkflowHeaderFactory webWorkflowHeaderFactory, IWebInboxConfigurationFactory webInboxConfigurationFactory)
        {
            if (webWorkflowHeaderFactory == null)
            {
                throw new ArgumentNullException("webWorkflowHeaderFactory");
            }
            if (webInboxConfigurationFactory == null)
            {
                throw new ArgumentNullException("webInboxConfigurationFactory");
            }

            _webWorkflowHeaderFactory = webWorkflowHeaderFactory;
            _webInboxConfigurationFactory = webInboxConfigurationFactory;
        }

        /// <summary>
        /// Create a instance of a IWebMenuItem derived object.
        /// </summary>
        /// <param name="workflow">The workflow item.</param>
        /// <returns>A IWebMenuItem object.</returns>
        /// <exception cref="System.Exception">
        /// Is raise when the workflow item type is not supported.
        /// </exception>
        public WebMenuItem CreateInstance(WorkflowMenuItem workflow)
        {
            // Type tests run in order. A menu item that is neither startable nor an inbox causes
            // an exception instead of being skipped, so any new menu item type needs its own
            // branch here.
            if (workflow is StartableWorkflow startableWorkflow)
            {
                // Startable items carry a workflow header and the running flag. Inbox is left
                // unset for them.
                return new WebMenuItem
                {
                    Type = "startable",
                    IsRunning = startableWorkflow.IsRunning,
                    WorkflowHeader = this._webWorkflowHeaderFactory.CreateInstance(startableWorkflow)
                };
            }
            if (workflow is Inbox inbox)
            {
                // Inbox items carry only their inbox configuration and have no workflow header.
                return new WebMenuItem
                    {
                        Type = "inbox",
                        Inbox = _webInboxConfigurationFactory.CreateInstance(inbox)
                    };
            }
            throw new Exception("Cannot recognize workflow menu item");
        }
    }
}
