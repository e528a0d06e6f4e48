/*
 * Package content view callbacks: Initialize receives the package name, and Started receives the
 * content collection and whether inboxes are still loading. Later calls refresh or replace that
 * collection, update one inbox's loading state, open a contextual menu, toggle busyness, or move
 * to the execution, inbox or nav app views.
 */
using Client.Glossary;
using ElbeRix.Flow.Client.Presenter.NavApp;

namespace ElbeRix.Flow.Client.Presenter.Home.Package;

public interface IApplicationPackageContentView
{
    void Initialize(string packageName);

    void Started(ApplicationPackageContentCollection applicationPackageContentCollection, bool isLoadingInboxes);

    void TransitionToExecutionView(ExecutionId executionId);

    void TransitionToInboxView(Inboxes.InboxTransition inboxTransition);

    void TransitionToNavAppExecutionView(NavAppExecutionStartParameters startParameters);

    void OpenContextualMenu(Contextual.IContextualMenuPresenter presenter);

    void RefreshItems(ApplicationPackageContentCollection applicationPackageContentCollection);

    void UpdatePackage(ApplicationPackageContentCollection applicationPackageCollection);

    void UpdateLoadingStateOfInbox(AppId appId, bool isLoadingInboxes);
    void SetBusyness(bool isBusy);
}
