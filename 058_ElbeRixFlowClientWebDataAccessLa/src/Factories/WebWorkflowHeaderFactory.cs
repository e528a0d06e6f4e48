/*
 * Builds workflow header view models, with one overload for startable and one for resumable
 * workflow menu items. For null input, both overloads return a newly constructed header instead of
 * throwing. The resumable overload fills more fields than the startable one, including the start
 * roles and the starred and important flags.
 */
using ElbeRix.Flow.Client.Runtime.Menu;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Factories
{
    public class WebWorkflowHeaderFactory : IWebWorkflowHeaderFactory
    {
        /// <summary>
        /// Create a instance of a IWebStartableWorkflow derived object.
        /// </summary>
        /// <param name="startableWorkflow">The enqueable workflow item.</param>
        /// <returns>A IWebStartableWorkflow derived object.</returns>
        public WebWorkflowHeader CreateInstance(StartableWorkflow startableWorkflow)
        {
            // A null workflow yields an empty header, so the caller always receives an object.
            if (startableWorkflow == null)
            {
                return new WebWorkflowHeader();
            }

            // Roles, starred and important stay unset for startable workflows, and
            // HasRunningInstance copies IsRunning.
            return new WebWorkflowHeader
                                        {
                                            Description = startableWorkflow.Description,
                                            IconIdentifier = startableWorkflow.IconString,
                                            Identity = startableWorkflow.Identity,
                                            ThemeColor = startableWorkflow.ThemeColor,
                                            Title = startableWorkflow.Title,
                                            Version = startableWorkflow.Version,
                                            HasRunningInstance = startableWorkflow.IsRunning
                                        };
        }

        /// <summary>
        /// Create a instance of a IWebWorkflowHeader derived object.
        /// </summary>
        /// <param name="resumableWorkflow">The enqueable workflow item.</param>
        /// <returns>A IWebWorkflowHeader derived object.</returns>
        public WebWorkflowHeader CreateInstance(ResumableWorkflow resumableWorkflow)
        {
            // Same null handling as the startable overload.
            if (resumableWorkflow == null)
            {
                return new WebWorkflowHeader();
            }

            // Identity and Version come from WorkflowId and WorkflowVersion, and the start roles
            // come from the nested WorkflowHeader; the starred and important flags are copied as
            // well.
            return new WebWorkflowHeader
            {
                Description = resumableWorkflow.Description,
                IconIdentifier = resumableWorkflow.IconString,
                Identity = resumableWorkflow.WorkflowId,
                RolesWhichCanStartWorkflow = resumableWorkflow.WorkflowHeader.RolesWhichCanStartWorkflow,
                ThemeColor = resumableWorkflow.ThemeColor,
                Title = resumableWorkflow.Title,
                Version = resumableWorkflow.WorkflowVersion,
                HasRunningInstance = resumableWorkflow.IsRunning,
                IsStarred = resumableWorkflow.IsStarred,
                IsImportant = resumableWorkflow.IsImportant
            };
        }
    }
}
