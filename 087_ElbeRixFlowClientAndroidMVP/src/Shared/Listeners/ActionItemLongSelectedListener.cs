using Android.Views;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Listeners
{
    /// <summary>
    /// Runs an Action on a long click.
    /// </summary>
    public class ActionItemLongSelectedListener : Object, View.IOnLongClickListener
    {
        private readonly System.Action _longPressAction;

        public ActionItemLongSelectedListener(System.Action longPressAction)
        {
            _longPressAction = longPressAction;
        }

        public bool OnLongClick(View v)
        {
            _longPressAction();
            // True reports the long click as consumed, so the view does not handle it any further.
            return true;
        }
    }
}
