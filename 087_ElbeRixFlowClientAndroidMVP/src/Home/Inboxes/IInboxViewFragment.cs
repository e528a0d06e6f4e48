/*
 * Contract for the inbox screen fragment, joining the presenter-facing inbox view with the
 * logged-in view. Inject supplies the presenter and the icon, string, color and online-status
 * helpers after Android creates the fragment.
 */
using ElbeRix.Flow.Client.Android.MVP.Shared.Graphics;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Shared.Network;
using ElbeRix.Flow.Client.Presenter.Utilities;

namespace ElbeRix.Flow.Client.Android.MVP.Home.Inboxes
{
    public interface IInboxViewFragment : IInboxView, ILoggedInView
    {
        void Inject(IInboxPresenter presenter, IIconResolver iconResolver, IInboxStrings strings, IColorMixer colorMixer, IOnlinenessStatusProvider onlinenessStatusProvider);
    }
}
