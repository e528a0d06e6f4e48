/*
 * Wraps a parameterless delegate as an Android click listener, so C# code can subscribe without
 * subclassing; the clicked view is not passed on.
 */
using System;
using Android.Views;
using Java.Lang;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Listeners;

public class ActionClickListener : Object, View.IOnClickListener
{
    private readonly Action _onClickEvent;

    public ActionClickListener(Action onClickEvent)
    {
        _onClickEvent = onClickEvent;
    }

    public void OnClick(View? v)
    {
        _onClickEvent();
    }
}
