/*
 * Returns the current session, or the reason none is available. It first asks the OIDC refresh
 * handler for a valid token, and only reads the stored session state when that step neither failed
 * authentication nor hit a system error.
 */
using System;
using Client.Core.Network;
using Client.Core.Session;
using ElbeRix.Framework;
using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class SessionResolver : ISessionResolver
{
    private readonly IApplicationStateReader _stateReader;
    private readonly IOidcRefreshHandler _refreshHandler;

    public SessionResolver(
        IApplicationStateReader stateReader,
        IOidcRefreshHandler refreshHandler)
    {
        _stateReader = stateReader;
        _refreshHandler = refreshHandler;
    }

    public async System.Threading.Tasks.ValueTask<Result<SessionState, SessionUnavailable>> GetSession()
    {
        var refreshOutcome = await _refreshHandler.GetOrRefreshTokenAsync();

        // The order of arms matters: AuthenticationFailed gives SessionExpired and SystemError
        // gives Other. Every other outcome reads the stored session, and a missing session also
        // gives Other. The bare values become a Result through the Match type argument and
        // conversions on Result.
        return refreshOutcome switch
        {
            SessionTokenOutcome.AuthenticationFailed => SessionUnavailable.SessionExpired,
            SessionTokenOutcome.SystemError => SessionUnavailable.Other,
            _ => _stateReader.ReadSessionState().Match<Result<SessionState, SessionUnavailable>>(session => session, () => SessionUnavailable.Other)
        };
    }
}
