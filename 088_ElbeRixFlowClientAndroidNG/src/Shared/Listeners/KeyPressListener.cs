/*
 * Passes key events to an optional function. A null function and a false result both return false,
 * leaving the key for other handlers, because only a true result compares equal to true.
 */
using System;
using Android.Views;
using Java.Lang;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Listeners;

public class KeyPressListener : Object, View.IOnKeyListener
{
    private readonly Func<View, Keycode, KeyEvent, bool>? _listenerFunc;

    public KeyPressListener(Func<View, Keycode, KeyEvent, bool>? listenerFunc)
    {
        _listenerFunc = listenerFunc;
    }

    public bool OnKey(View? v, Keycode keyCode, KeyEvent? e)
    {
        return _listenerFunc?.Invoke(v!, keyCode, e!) == true;
    }
}
