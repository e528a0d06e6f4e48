/*
 * Builds a WebExecutionInfo view model from a runtime ResumableWorkflow of the menu namespace.
 */
using ElbeRix.Flow.Client.Runtime.Menu;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Factories
{
    public interface IWebInboxExecutionInfoFactory
    {
        WebExecutionInfo CreateInstance(ResumableWorkflow resumableWorkflow);
    }
}
