/*
 * Contract for the home screen fragment, joining the presenter-facing home view with the logged-in
 * view and adding Android-specific access to resources and the hosting logged-in activity.
 * Dependencies arrive after creation through Inject, and ScrollToWorkflow moves the list to a
 * workflow by its identity.
 */
using Android.Content.Res;
using Android.Graphics;
using ElbeRix.Flow.Client.Android.MVP.Shared.Graphics;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Shared.Branding;
using ElbeRix.Flow.Client.Presenter.Utilities;
using System;

namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    public interface IHomeViewFragment : IHomeView, ILoggedInView
    {
        /// <summary>
        /// Dependencies come through this call, not a constructor, because Android creates
        /// fragments itself through a parameterless constructor.
        /// </summary>
        void Inject(IHomeViewPresenter presenter, IIconResolver iconResolver, ILogoSource<Bitmap> logoSource, IMenuDisclosureState disclosureStateContainer, Shared.ProgressOverlay progressOverlay, IHomeViewDisplayModeState homeViewDisplayModeState, IHomeViewStrings homeViewStrings, IColorMixer colorMixer);

        void ScrollToWorkflow(Guid workflowIdentity);

        Resources FragmentResources { get; }

        ILoggedInView LoggedInActivity { get; }
    }
}
