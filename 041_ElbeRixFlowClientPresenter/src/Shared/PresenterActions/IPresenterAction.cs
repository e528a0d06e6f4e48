namespace ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

/// <summary>
/// Presenter action that can start while the user is interacting with the UI.
/// </summary>
public interface IPresenterAction
{
	/// <summary>
	/// ExecuteAsync can be awaited, while Start begins the action without returning a task.
	/// </summary>
	Task ExecuteAsync();
	void Start();
}
