/*
 * Holds menu expansion flags in memory only; an unknown menu gives none rather than false, and
 * setting a menu again overwrites its flag.
 */
using ElbeRix.Framework.Util;
using System.Collections.Generic;



namespace ElbeRix.Flow.Client.Presenter.Home
{
	public class MenuDisclosureStateContainer : IMenuDisclosureState
    {
		private readonly Dictionary<MenuId, bool> _state = new Dictionary<MenuId, bool>();

		public IMaybe<bool> IsMenuExpanded(MenuId menuId) => _state.GetOrNone(menuId);

		public IEnumerable<MenuId> KnownMenusIds() => _state.Keys;

		public void SetMenuExpanded(MenuId menuId, bool expanded) =>  _state[menuId] = expanded;
	}
}
