/*
 * Wraps a user's login, which the constructor requires to be neither null nor empty.
 */
using ElbeRix.Framework;

namespace ElbeRix.Flow.Engine.Context
{
    public class UserIdentity
    {
        public UserIdentity(string login)
        {
            if (string.IsNullOrEmpty(login))
            {
                throw new ArgumentNullOrEmptyException(nameof(login));
            }

            Login = login;
        }

        public string Login { get; set; }
    }
}
