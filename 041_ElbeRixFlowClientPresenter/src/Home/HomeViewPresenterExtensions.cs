/*
 * Maps a search result to its home presenter command with the argument applied: workflows start by
 * identity, inboxes open by id, tasks start as inbox tasks.
 */
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Home
{
	public static class HomeViewPresenterExtensions
	{
		public static IUICommand OpenSearchResult(this IHomeViewPresenter presenter, HomeSearchResult result)
		{
			return result.Match<IUICommand>(
				workflow => presenter.OnStartWorkflow.Apply(workflow.Identity),
				inbox => presenter.OnOpenInbox.Apply(inbox.Id),
				task => presenter.OnStartInboxTask.Apply(task));
		}
	}
}
