/*
 * An inbox entry in a menu: its identity is resolved once from menu, category and item position at
 * construction. Title, badge, tasks, existence and theme colour are then queried from the querist
 * by that identity on each access.
 */
using ElbeRix.Flow.Client.Presenter.Home.Inboxes;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Home
{
	public class Inbox : Item
	{
		public Inbox(IHomeViewQuerist querist, MenuId menuId, int categoryId, int itemId)
			: base(querist, menuId, categoryId, itemId)
		{
			Id = querist.IdentityOfInbox(menuId, categoryId, itemId);
		}

		public InboxId Id { get; }

		public override string Title => Querist.TitleOfInbox(Id);

		public int BadgeValue => Querist.BadgeValueOfInbox(Id);

		/// <summary>
		/// Each enumeration builds new InboxTask wrappers.
		/// </summary>
		public IEnumerable<InboxTask> Tasks => Querist.TasksInInbox(Id).Select(taskId => new InboxTask(Querist, Id, taskId));

		public bool InboxExist => Querist.InboxExist(Id);

		public override string ThemeColorHexCode => Querist.ThemeColorHexCodeOfInbox(Id);
	}
}
