/*
 * Serves as the close listener for both the platform and the AndroidX SearchView and runs a
 * delegate on close. Returning false lets the SearchView still clear and collapse itself.
 */
using System;
using Android.Widget;
using Java.Lang;
using AndroidX.AppCompat.Widget;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Listeners;

public class CloseActionListener : Object, global::Android.Widget.SearchView.IOnCloseListener, AndroidX.AppCompat.Widget.SearchView.IOnCloseListener
{
    private readonly Action _onCloseAction;

    public CloseActionListener(Action onCloseAction)
    {
        _onCloseAction = onCloseAction;
    }

    public bool OnClose()
    {
        _onCloseAction();
        return false;
    }
}
