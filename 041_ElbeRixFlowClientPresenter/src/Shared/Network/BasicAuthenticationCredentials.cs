/*
 * Immutable user and password pair with value equality, so two instances holding the same strings
 * compare equal.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    public readonly struct BasicAuthenticationCredentials
    {
        public string User { get; }
        public string Pass { get; }

        public BasicAuthenticationCredentials(string user, string pass)
        {
            User = user;
            Pass = pass;
        }

        public override bool Equals(object obj)
        {
            if (obj is BasicAuthenticationCredentials cred)
                return cred.User == this.User && cred.Pass == this.Pass;
            return false;
        }

        public override int GetHashCode()
        {
            // Hashes both fields, matching what Equals compares.
            return HashHelper.CombineHashCodes(User.GetHashCode(), Pass.GetHashCode());
        }
    }
}
