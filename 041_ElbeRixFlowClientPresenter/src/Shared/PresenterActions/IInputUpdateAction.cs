using Client.Glossary;

namespace ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

/// <summary>
/// Presenter action that exposes input updates.
/// </summary>
/// <typeparam name="T">The argument type for the action.</typeparam>
public interface IInputUpdateAction<in T> : IPresenterAction<T>
{
	/// <summary>
	/// The input updates this action applies, available to callers alongside execution.
	/// </summary>
	InputUpdates Updates { get; }
}
