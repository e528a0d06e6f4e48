/*
 * Extends IInboxView for an Android fragment. Its single Inject call supplies the presenter, icon
 * resolver, inbox strings, color mixer and onlineness status provider.
 */
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Utilities;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Home.Inboxes
{
    public interface IInboxViewFragment : IInboxView
    {
        void Inject(IInboxPresenter presenter, IIconResolver iconResolver, IInboxStrings strings, IColorMixer colorMixer, IOnlinenessStatusProvider onlinenessStatusProvider);
    }
}
