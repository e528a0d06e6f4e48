namespace ElbeRix.Flow.Client.Presenter
{
    /// <summary>
    /// A screen shown while a user is logged in: it goes back to the login screen on log-out.
    /// </summary>
    public interface ILoggedInView
    {
        void TransitionToLoginView();
    }
}
