/*
 * Stores the id of the focused drawer menu entry. It starts at 0 and changes only through
 * ChangeMenuFocus.
 */
namespace ElbeRix.Flow.Client.SharedWebComponents.Misc
{
    public class HomeViewDrawerMenuFocusState : IHomeViewDrawerMenuFocusState
    {
        private int _focusedMenuId;

        public void ChangeMenuFocus(int id)
        {
            _focusedMenuId = id;       
        }

        public int GetMenuFocusId()
        {
            return _focusedMenuId;
        }
    }
}
