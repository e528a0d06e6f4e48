/*
 * Implements IHomeView as a stand-alone view where nearly every member does nothing, so presenter
 * calls to show menus, banners or other views change nothing. Only TransitionToExecutionView has
 * an effect: it passes the execution id to the supplied delegate and then navigates to that
 * execution's route.
 */
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Contextual;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.SharedWebComponents.Misc;

public class BlankHomeView : IHomeView
{
    private readonly Action<Guid?> _setInfo;
    private readonly INavigationManager _navigationManager;

    public BlankHomeView(Action<Guid?> setInfo, INavigationManager navigationManager)
    {
        _setInfo = setInfo;
        _navigationManager = navigationManager;
    }

    public void TransitionToLoginView()
    {
    }

    public void Initialize(ColorCode bannerColor, HomeSearchProvider searchProvider)
    {
    }

    public void Started(MenuCollection menuCollection, IMaybe<OfflineAttention> offlineAttention)
    {
    }

    public void RaiseAttentionForOfflineData(IMaybe<OfflineAttention> offlineAttention)
    {
    }

    public void UpdateMenu(MenuCollection menuCollection, IMaybe<OfflineAttention> offlineAttention)
    {
    }

    public void TransitionToExecutionView(Guid executionId)
    {
        // The delegate receives the id before navigation starts, so the caller's state already
        // holds it when the route changes, e.g. id 1234… leads to "execution/1234…".
        _setInfo(executionId);
        _navigationManager.Navigate($"execution/{executionId}");
    }

    public void TransitionToInboxView(Guid inboxId)
    {
    }

    public void TransitionToOfflineView()
    {
    }

    public void TransitionToPreferenceView()
    {
    }

    public void InitializeContextualMenu(IContextualMenuPresenter presenter)
    {
    }

    public void NotifyPreferencesUpdated(string message)
    {
    }
}
