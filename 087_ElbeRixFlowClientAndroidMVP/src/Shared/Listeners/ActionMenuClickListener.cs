using Android.Views;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Listeners
{
    /// <summary>
    /// Runs an Action when a menu item is clicked.
    /// </summary>
    public class ActionMenuClickListener : Object, IMenuItemOnMenuItemClickListener
    {
        private readonly System.Action _onClickEvent;

        public ActionMenuClickListener(System.Action onClickEvent)
        {
            _onClickEvent = onClickEvent;
        }

        public bool OnMenuItemClick(IMenuItem item)
        {
            _onClickEvent.Invoke();
            // True marks the click as handled, so the menu does no further processing for it.
            return true;
        }
    }
}
