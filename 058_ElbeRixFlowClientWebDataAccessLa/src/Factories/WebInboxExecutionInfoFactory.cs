/*
 * Builds the web execution info for one resumable workflow. It composes an identifier from parts
 * joined by '!', copies the title, description and timestamp, and hands the header to the injected
 * workflow header factory.
 */
using System;
using ElbeRix.Flow.Client.Runtime.Menu;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Factories
{
    public class WebInboxExecutionInfoFactory : IWebInboxExecutionInfoFactory
    {
        private readonly IWebWorkflowHeaderFactory webWorkflowHeaderFactory;

        public WebInboxExecutionInfoFactory(IWebWorkflowHeaderFactory webWorkflowHeaderFactory)
        {
            if (webWorkflowHeaderFactory == null)
            {
                throw new ArgumentNullException("webWorkflowHeaderFactory");
            }
            this.webWorkflowHeaderFactory = webWorkflowHeaderFactory;
        }

        /// <summary>
        /// The workflow must not be null, because its Type is read first.
        /// </summary>
        public WebExecutionInfo CreateInstance(ResumableWorkflow resumableWorkflow)
        {
            var identifier = ""; 
            var separator = "!";
            // Seed workflows also carry the ToShortGuid form of WorkflowId, giving the shape
            // "Seed!<short guid>!<identifier>". Any other type gives "<Type name>!<identifier>",
            // because concatenating the enum writes its member name.
            if (resumableWorkflow.Type == ResumableWorkflowType.Seed)
            {
                identifier = resumableWorkflow.Type + separator + resumableWorkflow.WorkflowId.ToShortGuid() + separator + resumableWorkflow.Identifier;
            }
            else
            {
                identifier = resumableWorkflow.Type + separator + resumableWorkflow.Identifier;
            }

            // LastAccessed takes the workflow's Timestamp, and the header factory receives the
            // same workflow instance.
            return new WebExecutionInfo
                {
                    Identifier = identifier,
                    Description = resumableWorkflow.Description, 
                    Title = resumableWorkflow.Title, 
                    LastAccessed = resumableWorkflow.Timestamp,
                    WorkflowHeader = webWorkflowHeaderFactory.CreateInstance(resumableWorkflow)
                };
        }
    }
}
