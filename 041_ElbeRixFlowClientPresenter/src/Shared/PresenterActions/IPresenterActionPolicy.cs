/*
 * Wraps a step: implementers receive the next step as a delegate and decide how to await it.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.PresenterActions;

public interface IPresenterActionPolicy
{
	Task InvokeAsync(Func<Task> next);
}
