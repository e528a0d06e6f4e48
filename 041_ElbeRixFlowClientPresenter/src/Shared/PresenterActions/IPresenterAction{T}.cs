namespace ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

/// <summary>
/// Presenter action that can start while the user is interacting with the UI.
/// </summary>
/// <typeparam name="T">The argument type for the action.</typeparam>
public interface IPresenterAction<in T>
{
	Task ExecuteAsync(T argument);
	/// <summary>
	/// Takes the same argument as ExecuteAsync, but returns no task to await.
	/// </summary>
	void Start(T argument);
}
