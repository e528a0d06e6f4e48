/*
 * Produces a WebWorkflowHeader view model from either a startable or a resumable workflow, with
 * one overload per runtime source type.
 */
using ElbeRix.Flow.Client.Runtime.Menu;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Factories
{
    public interface IWebWorkflowHeaderFactory
    {
        WebWorkflowHeader CreateInstance(StartableWorkflow startableWorkflow);

        WebWorkflowHeader CreateInstance(ResumableWorkflow resumableWorkflow);
    }
}
