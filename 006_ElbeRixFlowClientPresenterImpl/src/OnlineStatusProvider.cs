/*
 * Reports the app as online for every internet status except NotReachable, so any status other
 * than that one counts as online.
 */
using Client.Core.Network;
using ElbeRix.Flow.Client.Presenter.Shared.Network;

namespace ElbeRix.Flow.Client.Presenter.Impl;

public class OnlineStatusProvider : IOnlineStatusProvider
{
    private readonly IInternetStatusProvider _internetStatusProvider;

    public OnlineStatusProvider(IInternetStatusProvider internetStatusProvider)
    {
        _internetStatusProvider = internetStatusProvider;
    }

    public bool IsOnline()
    {
        return _internetStatusProvider.GetCurrentStatus() != InternetStatus.NotReachable;
    }
}
