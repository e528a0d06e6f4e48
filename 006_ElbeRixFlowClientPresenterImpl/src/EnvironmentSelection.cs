/*
 * Answers whether the current session targets a dev, test or prod environment by reading the
 * session state afresh on every call. Each check returns false when no session state is present.
 */
using Client.Core.Session;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class EnvironmentSelection
{
    private readonly IApplicationStateReader _reader;


    public EnvironmentSelection(IApplicationStateReader reader)
    {
        _reader = reader;
    }

    public bool IsDev()
    {
        return _reader.ReadSessionState().TryGetValue(out var session) && session.IsDev();
    }

    public bool IsTest()
    {
        return _reader.ReadSessionState().TryGetValue(out var session) && session.IsTest();
    }

    public bool IsProd()
    {
        return _reader.ReadSessionState().TryGetValue(out var session) && session.IsProd();
    }
}
