using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Listeners
{
    /// <summary>
    /// Passes the editor action id, such as Done or Search, to an Action.
    /// </summary>
    public class EditActionListener : Object, TextView.IOnEditorActionListener
    {
        private readonly System.Action<ImeAction> _action;

        public EditActionListener(System.Action<ImeAction> action)
        {
            _action = action;
        }

        public bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e)
        {
            _action.Invoke(actionId);
            // True reports every editor action as handled, so the default action handling does not
            // run.
            return true;
        }
    }
}
