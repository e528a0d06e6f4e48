/*
 * Runs a delegate when a menu item is clicked and returns true, marking the click as handled so
 * Android does not go on to other handling.
 */
using System;
using Android.Views;
using Java.Lang;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Listeners;

public class ActionMenuClickListener : Object, IMenuItemOnMenuItemClickListener
{
    private readonly Action _onClickEvent;

    public ActionMenuClickListener(Action onClickEvent)
    {
        _onClickEvent = onClickEvent;
    }

    public bool OnMenuItemClick(IMenuItem? item)
    {
        _onClickEvent();
        return true;
    }
}
