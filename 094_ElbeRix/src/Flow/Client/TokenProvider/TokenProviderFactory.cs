/*
 * Factory whose single method returns null rather than an ITokenProvider.
 */
namespace ElbeRix.Flow.Client.TokenProvider
{
    internal static class TokenProviderFactory
    {
        public static ITokenProvider GetTokenProvider()
        {
            return null;
        }
    }
}
