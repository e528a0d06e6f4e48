/*
 * Sets and reads the integer id of the focused drawer menu item.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Misc;

public interface IHomeViewDrawerMenuFocusState
{
    void ChangeMenuFocus(int id);
    int GetMenuFocusId();
}
