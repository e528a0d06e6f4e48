/*
 * Lets each web step report its kind as a StepType string.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Steps
{
    public interface IWebStep
    {
        string StepType { get; }
    }
}
