/*
 * Opaque identity built from a new Guid. Two tokens are equal exactly when their Guids match.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Scanner
{
    public struct ScannerToken
    {
        public Guid Token { get; }

        private ScannerToken(Guid token)
        {
            Token = token;
        }

        public static ScannerToken NewToken()
        {
            return new ScannerToken(Guid.NewGuid());
        }

        /// <summary>
        /// Equality and GetHashCode both use only the Guid, which keeps the token usable as a
        /// dictionary key.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is ScannerToken scannerToken && scannerToken.Token == Token;
        }

        public override int GetHashCode()
        {
            return Token.GetHashCode();
        }
    }
}
