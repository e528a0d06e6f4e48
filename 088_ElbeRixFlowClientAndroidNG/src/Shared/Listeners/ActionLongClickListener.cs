using System;
using Android.Views;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Listeners;

/// <summary>
/// Bridges a Java long-click callback to a parameterless .NET action; the long click is always
/// reported as handled, so no plain click follows it.
/// </summary>
public class ActionLongClickListener : Object, View.IOnLongClickListener
{
    private readonly Action _onLongClick;

    public ActionLongClickListener(Action onLongClick)
    {
        _onLongClick = onLongClick;
    }

    public bool OnLongClick(View? v)
    {
        _onLongClick();
        return true;
    }
}
