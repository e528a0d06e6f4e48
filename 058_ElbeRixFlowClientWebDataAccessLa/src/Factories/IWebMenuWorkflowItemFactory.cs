/*
 * Converts a runtime WorkflowMenuItem into the WebMenuItem view model used inside web menus.
 */
using ElbeRix.Flow.Client.Runtime.Menu;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Factories
{
    public interface IWebMenuWorkflowItemFactory
    {
        WebMenuItem CreateInstance(WorkflowMenuItem workflow);
    }
}
