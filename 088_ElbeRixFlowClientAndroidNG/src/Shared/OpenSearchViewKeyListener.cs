/*
 * Key listener that expands a collapsed SearchView when Enter or numpad Enter is pressed,
 * consuming that key. Any other key, view or state returns false, so normal handling continues.
 */
using Android.Views;
using AndroidX.AppCompat.App;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Core.App;
using Android.Runtime;
using ElbeRix.Flow.Client.Presenter.Shared;
using Java.Lang;

namespace ElbeRix.Flow.Client.Android.NG.Shared
{
    public class OpenSearchViewKeyListener : Java.Lang.Object,
        View.IOnKeyListener
    {
        /// <summary>
        /// If we don't use this, we have to click twice to change the search mode
        /// </summary>
        public bool OnKey(View? v, [GeneratedEnum] Keycode keyCode, KeyEvent? e)
        {
            // Only the down action matches, so the key-up that follows falls through and returns
            // false.
            if (v is SearchView searchView && searchView.Iconified
                                           && (keyCode == Keycode.Enter || keyCode == Keycode.NumpadEnter)
                                           && e is
                                           {
                                               Action: KeyEventActions.Down
                                           })
            {
                searchView.Iconified = false;
                return true;
            }

            return false;
        }
    }
}
