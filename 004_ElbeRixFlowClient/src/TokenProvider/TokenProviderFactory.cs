/*
 * Static entry point from which callers obtain an ITokenProvider.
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
