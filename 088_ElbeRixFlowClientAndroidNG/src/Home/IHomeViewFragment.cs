/*
 * Extends IHomeView with the members an Android home fragment exposes. A single Inject call hands
 * over the presenter and its collaborators: icon resolver, bitmap logo source, menu disclosure
 * state, progress overlay, display mode state, strings and color mixer. The interface also
 * declares scrolling to a workflow by its Guid, the fragment's Resources, the logged-in view it
 * belongs to, and an Eject method.
 */
using Android.Content.Res;
using Android.Graphics;
using System;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using ElbeRix.Flow.Client.Presenter.Utilities;

#nullable enable

namespace ElbeRix.Flow.Client.Android.NG.Home
{
    public interface IHomeViewFragment : IHomeView
    {
        void Inject(IHomeViewPresenter presenter, ElbeRix.Flow.Client.Android.NG.Shared.Graphics.IIconResolver iconResolver, ILogoSource<Bitmap> logoSource, IMenuDisclosureState disclosureStateContainer, ElbeRix.Flow.Client.Android.NG.Shared.ProgressOverlay progressOverlay, IHomeViewDisplayModeState homeViewDisplayModeState, IHomeViewStrings homeViewStrings, IColorMixer colorMixer);

        void ScrollToWorkflow(Guid workflowIdentity);

        Resources FragmentResources { get; }

        ILoggedInView LoggedInActivity { get; }

        void Eject();
    }
}
