/*
 * An immutable set of login parameters: a user id, a LoginType and a bearer string.
 */
using ElbeRix.Flow.Client.Presenter.Login;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class CredentialViewParams
    {
        public CredentialViewParams(string userId, LoginType type, string bearer)
        {
            UserId = userId;
            Type = type;
            Bearer = bearer;
        }

        public string UserId { get; }
        public LoginType Type { get; }
        public string Bearer { get; }
    }
}
