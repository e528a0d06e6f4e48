/*
 * Minimal view contract with a single transition to the login view.
 */
namespace ElbeRix.Flow.Client.Presenter
{
    public interface IView
    {
        void TransitionToLoginView();
    }
}
