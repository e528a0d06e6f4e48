namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

/// <summary>
/// The view state the inbox screen was left in.
/// </summary>
public interface IInboxSavedStateProvider
{
    InboxViewState Get();
}
