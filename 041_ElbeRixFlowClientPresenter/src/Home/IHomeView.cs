/*
 * Home screen as the presenter drives it. It is set up with a banner colour and a search provider,
 * gets its menus through Started and later UpdateMenu, each with an optional offline notice, and
 * moves on to the execution, inbox, offline or preference screens.
 */
using ElbeRix.Flow.Client.Presenter.Home.Contextual;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home;

public interface IHomeView : IView
{
    void Initialize(ColorCode bannerColor, HomeSearchProvider searchProvider);
    void InitializeContextualMenu(IContextualMenuPresenter presenter);
    void NotifyPreferencesUpdated(string message);
    void RaiseAttentionForOfflineData(IMaybe<OfflineAttention> offlineAttention);
    void Started(MenuCollection menuCollection, IMaybe<OfflineAttention> offlineAttention);
    void TransitionToExecutionView(Guid executionId);
    void TransitionToInboxView(Guid inboxId);
    void TransitionToOfflineView();
    void TransitionToPreferenceView();
    void UpdateMenu(MenuCollection menuCollection, IMaybe<OfflineAttention> offlineAttention);
}
