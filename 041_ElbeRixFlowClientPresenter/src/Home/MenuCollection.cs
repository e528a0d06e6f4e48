/*
 * Builds a fresh Menu for each id the querist reports, re-evaluated on every enumeration of Menus.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Home
{
	public class MenuCollection
	{
		private readonly IHomeViewQuerist _querist;

		public MenuCollection(IHomeViewQuerist querist) => _querist = querist;

		public IEnumerable<Menu> Menus  => _querist.MenuIds.Select(menuId => new Menu(_querist, menuId));
	}
}
