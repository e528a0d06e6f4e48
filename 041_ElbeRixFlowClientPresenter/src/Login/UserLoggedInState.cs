/*
 * Mutable holder for the signed-in user's type.
 */
namespace ElbeRix.Flow.Client.Presenter.Login
{
    public class UserLoggedInState
    {
        public UserType UserType { get; set; }
    }
}
