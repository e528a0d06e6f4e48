/*
 * Supplies the INetworkStrings authentication-challenge error text from the injected Translations
 * on each access.
 */
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Strings;

namespace ElbeRix.Flow.Client.Presenter.Impl.Network;

public class NetworkStrings : INetworkStrings
{
    public NetworkStrings(Translations translation)
    {
        _translation = translation;
    }

    public string AuthChallengeError =>
        _translation.GatewayAuthFailure;
    
    private readonly Translations _translation;
}
