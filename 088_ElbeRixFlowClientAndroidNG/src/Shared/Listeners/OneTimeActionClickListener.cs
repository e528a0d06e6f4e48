/*
 * Places the click delegate in a SingleUse holder at construction and, on each click, asks the
 * holder to run it through Do. Whether later clicks still run the delegate depends on SingleUse.
 */
using System;
using Android.Views;
using Java.Lang;
using ElbeRix.Flow.Client.Presenter;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Listeners;

public class OneTimeActionClickListener : Object, View.IOnClickListener
{
    private readonly SingleUse<Action> _onClickEvent;

    public OneTimeActionClickListener(Action onClickEvent)
    {
        _onClickEvent = new SingleUse<Action>();
        _onClickEvent.Put(onClickEvent);
    }

    public void OnClick(View? v)
    {
        _onClickEvent.Do(e => e());
    }
}
