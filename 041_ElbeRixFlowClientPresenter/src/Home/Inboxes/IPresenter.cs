namespace ElbeRix.Flow.Client.Presenter.Home.Inboxes;

/// <summary>
/// Marks a presenter that is not tied to one view type.
/// </summary>
public interface IPresenter
{
}
