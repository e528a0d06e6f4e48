using Android.Views;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Listeners
{
    /// <summary>
    /// Hands key events to a function whose return value decides whether the event is consumed. A
    /// null function gives false, so events pass through.
    /// </summary>
    public class KeyPressListener : Object, View.IOnKeyListener
    {
        private readonly System.Func<View, Keycode, KeyEvent, bool> _listenerFunc;

        public KeyPressListener(System.Func<View, Keycode, KeyEvent, bool> listenerFunc)
        {
            _listenerFunc = listenerFunc;
        }

        public bool OnKey(View v, Keycode keyCode, KeyEvent e)
            => _listenerFunc?.Invoke(v, keyCode, e) ?? false;
    }
}
