/*
 * Subscribe returns a Guid; pass that same Guid to Unsubscribe to remove the action.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared;

public interface ISubscriber
{
	Guid Subscribe(Action action);

	void Unsubscribe(Guid subscriptionId);
}
