/*
 * Finds the best token state available. It prefers the session from the resolver, which may
 * refresh the token first. If no session is available for any reason, it falls back to a login
 * result held in memory, and returns none when neither exists.
 */
using Client.Core.Login;
using Client.Core.Network;
using Client.Core.Session;
using ElbeRix.Framework;
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Impl.Login;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class TokenStateProvider : ITokenStateProvider
{
    private readonly ISessionResolver _sessionResolver;
    private readonly ILoginStateMemoryReader _loginStateMemoryReader;

    public TokenStateProvider(
        ISessionResolver sessionResolver,
        ILoginStateMemoryReader loginStateMemoryReader)
    {
        _sessionResolver = sessionResolver;
        _loginStateMemoryReader = loginStateMemoryReader;
    }

    public async System.Threading.Tasks.ValueTask<IMaybe<TokenState>> GetTokenState()
    {
        var sessionResult = await _sessionResolver.GetSession();
        if (sessionResult.TryGetSuccess(out var session))
        {
            return session.TokenState.ToSome();
        }

        // This fallback covers a failed session lookup of any kind, including an expired session,
        // as long as a login result is still in memory.
        if (_loginStateMemoryReader.TryGetLoginResult(out var loginResult))
        {
            return loginResult.TokenState.ToSome();
        }

        return Actually.No<TokenState>();
    }
}
