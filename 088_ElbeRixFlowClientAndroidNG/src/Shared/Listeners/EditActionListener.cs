/*
 * Forwards editor actions such as Done or Search to a delegate. With the function constructor, the
 * function's result decides whether the action is consumed. With the action constructor, true is
 * always returned, so the action always counts as consumed.
 */
using System;
using Android.Views;
using Android.Views.InputMethods;
using Java.Lang;
using Android.Widget;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Listeners;

public class EditActionListener : Object, TextView.IOnEditorActionListener
{
    private readonly Action<ImeAction>? _action;
    private readonly Func<ImeAction, bool>? _func;

    public EditActionListener(Action<ImeAction> action)
    {
        _action = action;
    }

    public EditActionListener(Func<ImeAction, bool> func)
    {
        _func = func;
    }

    public bool OnEditorAction(TextView? v, ImeAction actionId, KeyEvent? e)
    {
        if (_func != null)
        {
            return _func(actionId);
        }

        _action?.Invoke(actionId);
        return true;
    }
}
