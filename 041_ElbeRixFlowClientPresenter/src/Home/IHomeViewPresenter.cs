/*
 * Commands the home screen fires, covering start-up, reload, starting, stopping and restarting
 * workflows, opening inboxes, inbox tasks, the offline and preference screens, log-out, offline
 * job status and the contextual menu. IsReloading lets the view ask whether a reload is still in
 * progress.
 */
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Flow.Client.Presenter;

namespace ElbeRix.Flow.Client.Presenter.Home;

public interface IHomeViewPresenter : IPagePresenter<IHomeView>
{
    IStartableCommand OnInitialize { get; }
    IUICommand<InitializationMode> OnStarted { get; }
    IUICommand OnReload { get; }
    IUICommand<Guid> OnStartWorkflow { get; }
    IUICommand<Guid, IDictionary<string, string>> OnStartWorkflowWithParameters { get; }
    IUICommand<Guid> OnStopWorkflow { get; }
    IUICommand<Guid> OnRestartWorkflow { get; }
    IUICommand<Guid> OnOpenInbox { get; }
    IStartableCommand OnOpenOfflineView { get; }
    IStartableCommand OnLogout { get; }
    IStartableCommand OnOpenPreferenceView { get; }
    IStartableCommand<bool> OnOfflineAttentionJobStatusChange { get; }
    IStartableCommand<Workflow> OnWorkflowContextualSelected { get; }
    IUICommand<InboxTask> OnStartInboxTask { get; }
    bool IsReloading();
}
