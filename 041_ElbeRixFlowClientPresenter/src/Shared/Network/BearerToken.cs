/*
 * Immutable wrapper for a bearer token string whose equality and hash depend only on that string,
 * so equal tokens are interchangeable.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Shared.Network
{
    public readonly struct BearerToken
    {
        public string Token { get; }

        public BearerToken(string token)
        {
            Token = token;
        }

        public override bool Equals(object obj)
        {
            if (obj is BearerToken cred)
                return cred.Token == this.Token;
            return false;
        }

        public override int GetHashCode()
        {
            return Token.GetHashCode();
        }
    }
}
