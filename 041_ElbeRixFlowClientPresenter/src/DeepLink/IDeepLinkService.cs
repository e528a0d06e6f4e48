/*
 * Contract for registering, checking, clearing and delivering pending deep links; DeepLinkService
 * implements it with one pending event per type.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.DeepLink
{
    public interface IDeepLinkService
    {
        DeepLinkType Register(Uri uri);
        void Clear();
        void Receive(IDeepLinkReceiver receiver, params DeepLinkType[] types);
        bool ContainsEvent(DeepLinkType type);
    }
}
