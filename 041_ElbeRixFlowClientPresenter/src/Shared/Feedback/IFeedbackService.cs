/*
 * Gives feedback through one parameterless Notify call.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.Feedback
{
    public interface IFeedbackService
    {
        void Notify();
    }
}
