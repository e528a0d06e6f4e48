/*
 * Remembers per menu whether it is expanded; menus never set read as empty.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Home;

public interface IMenuDisclosureState
{
    IMaybe<bool> IsMenuExpanded(MenuId menuId);
    IEnumerable<MenuId> KnownMenusIds();
    void SetMenuExpanded(MenuId menuId, bool expanded);
}
