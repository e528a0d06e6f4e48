/*
 * Interface for turning a user name and plain-text password into a token string.
 */
namespace ElbeRix.Flow.Client.TokenProvider
{
    internal interface ITokenProvider
    {
        string Token(string userName, string passwordPlainText);
    }
}
