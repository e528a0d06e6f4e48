/*
 * A feedback service whose Notify does nothing.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Feedback
{
    public class NullFeedbackService : IFeedbackService
    {
        public void Notify() { }
    }
}
