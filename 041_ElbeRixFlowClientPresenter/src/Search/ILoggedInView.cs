namespace ElbeRix.Flow.Client.Presenter.Search;

/// <summary>
/// Marks a view that is shown only while a user is logged in.
/// </summary>
public interface ILoggedInView
{
}
