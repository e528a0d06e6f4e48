namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    /// <summary>
    /// Represents the user's authentication completion state
    /// </summary>
    public interface IAuthenticationState
    {
        /// <summary>
        /// Marks whether the user is authenticating.
        /// </summary>
        void SetAuthenticating(bool state);

        /// <summary>
        /// Get whether the user is in the middle of authentication
        /// </summary>
        bool IsAuthenticating();

        /// <summary>
        /// Mark the user as authenticated
        /// </summary>
        void SetAuthenticationCompleted();

        /// <summary>
        /// Get whether the user has completed its auth or not
        /// </summary>
        bool IsAuthenticationComplete();
    }
}
