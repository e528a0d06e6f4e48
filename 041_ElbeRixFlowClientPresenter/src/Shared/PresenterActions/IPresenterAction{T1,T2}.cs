namespace ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

/// <summary>
/// Presenter action that can start while the user is interacting with the UI.
/// </summary>
/// <typeparam name="T1">The first argument type for the action.</typeparam>
/// <typeparam name="T2">The second argument type for the action.</typeparam>
public interface IPresenterAction<in T1, in T2>
{
	/// <summary>
	/// Same contract as the single-argument action, with two contravariant arguments.
	/// </summary>
	Task ExecuteAsync(T1 argument1, T2 argument2);
	void Start(T1 argument1, T2 argument2);
}
