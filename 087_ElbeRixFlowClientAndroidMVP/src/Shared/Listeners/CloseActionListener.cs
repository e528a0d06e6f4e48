using Android.Widget;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Listeners
{
    /// <summary>
    /// Runs an Action when either the framework or the AndroidX SearchView is closed.
    /// </summary>
    public class CloseActionListener : Object, SearchView.IOnCloseListener, AndroidX.AppCompat.Widget.SearchView.IOnCloseListener
    {
        private readonly System.Action _onCloseAction;

        public CloseActionListener(System.Action onCloseAction)
        {
            _onCloseAction = onCloseAction;
        }

        public bool OnClose()
        {
            _onCloseAction.Invoke();
            // False lets the SearchView carry out its own default close behavior after the action.
            return false;
        }
    }
}
