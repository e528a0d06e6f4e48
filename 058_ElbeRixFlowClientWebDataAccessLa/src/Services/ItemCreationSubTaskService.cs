/*
 * Removes one item from an item-creation subtask shown in a job's current user step. It scans that
 * step's subtask list items for the first ItemCreationSubTask whose identity string equals
 * subTaskIdentity. It removes the item at the zero-based itemIndex and blocks until the removal
 * completes. If there is no user step or no match, nothing happens.
 */
using System.Linq;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
	public class ItemCreationSubTaskService : IItemCreationSubTaskService
	{
		#region IItemCreationSubTaskService implementation

		public void RemoveItem(IWebSession webSession, string jobIdentity, string subTaskIdentity, int itemIndex)
		{
			webSession.Work(jobIdentity, (parentJob) =>
			{
				var userStep = parentJob.CurrentUserStepInstance;
				if (userStep != null)
				{
					foreach (SubTaskListItem subTaskListItem in userStep.InteractionItems.OfType<SubTaskListItem>())
					{
						var subTask = subTaskListItem?.SubTasks.OfType<ItemCreationSubTask>().FirstOrDefault(x => x.Identity.ToString() == subTaskIdentity);
						if (subTask != null)
						{
							// ElementAt throws ArgumentOutOfRangeException when itemIndex is
							// negative or past the last item.
							var toRemove = subTask.Items.ElementAt(itemIndex);
							System.Threading.Tasks.Task.Run(() => subTask.RemoveSubtask(toRemove)).GetAwaiter().GetResult();
							// Returning here ends the Work callback, so items are removed from the
							// first matching subtask only.
							return;
						}
					}
				}
			});
		}

		#endregion
	}
}
