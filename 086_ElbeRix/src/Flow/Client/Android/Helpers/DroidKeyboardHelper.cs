/*
 * Hides the Android soft keyboard for the context given at construction, and acts only when the
 * input method service is available and that context is an Activity.
 */
using Android.Content;
using Android.Views.InputMethods;
using Android.App;

namespace ElbeRix.Flow.Client.Android.Helpers
{
    public class DroidKeyboardHelper
    {
        public DroidKeyboardHelper(Context context)
        {
            Context = context;
        }

        public Context Context { get; private set; }

        public void HideKeyboard()
        {
            var inputManager = Context.GetSystemService(Context.InputMethodService) as InputMethodManager;
            if (inputManager != null && Context is Activity)
            {
                var activity = Context as Activity;
                var focusView = activity.CurrentFocus;
                // With no focused view, windowToken stays null instead of throwing, and the decor
                // view is still cleared of focus afterwards.
                var windowToken = focusView?.WindowToken;
                inputManager.HideSoftInputFromWindow(windowToken, HideSoftInputFlags.None);
                activity.Window.DecorView.ClearFocus();
            }
        }
    }
}
