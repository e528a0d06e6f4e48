/*
 * Converts a runtime WorkflowMenu into its WebMenu view model for the web layer.
 */
using ElbeRix.Flow.Client.Runtime.Menu;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Factories
{
    public interface IWebMenuFactory
    {
        WebMenu CreateInstance(WorkflowMenu workflowMenu);
    }
}
