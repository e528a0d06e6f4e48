/*
 * Wraps a menu disclosure state so that the first menu opens expanded when no menu has a recorded
 * state yet. The check runs lazily in IsMenuExpanded, which records true in the inner state; the
 * other members pass straight through.
 */
using ElbeRix.Framework.Util;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Home
{
    public class WelcomingMenuDisclosureStateContainer : IMenuDisclosureState
    {
        public WelcomingMenuDisclosureStateContainer(System.Func<IEnumerable<MenuId>> menuIdsFunc, 
            IMenuDisclosureState inner)
        {
            MenuIdsFunc = menuIdsFunc;
            Inner = inner;
        }

        private System.Func<IEnumerable<MenuId>> MenuIdsFunc { get; }
        private IMenuDisclosureState Inner { get; }

        public IMaybe<bool> IsMenuExpanded(MenuId menuId)
        {
            var allIds = MenuIdsFunc();
            // First throws when the id list is empty. Once any menu has a recorded state, the
            // first menu keeps whatever the inner state says.
            if (menuId.Equals(allIds.First()) && allIds.All(m => Inner.IsMenuExpanded(m).IsNone()))
            {
                Inner.SetMenuExpanded(menuId, true);
            }

            return Inner.IsMenuExpanded(menuId);
        }

        public IEnumerable<MenuId> KnownMenusIds()
        {
            return Inner.KnownMenusIds();
        }

        public void SetMenuExpanded(MenuId menuId, bool expanded)
        {
            Inner.SetMenuExpanded(menuId, expanded);
        }
    }
}
