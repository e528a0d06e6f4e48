/*
 * Forwards checked-state changes from either a CompoundButton or a MaterialCardView to one
 * delegate, passing only the new state. A single instance can therefore serve both kinds of view;
 * the view argument is ignored.
 */
namespace ElbeRix.Flow.Client.Android.NG.Shared.Listeners;

using System;
using global::Android.Widget;
using Google.Android.Material.Card;
using Java.Lang;
using Object = Java.Lang.Object;

public class ActionCheckedChangedListener : Object, CompoundButton.IOnCheckedChangeListener, MaterialCardView.IOnCheckedChangeListener
{
    private readonly Action<bool> _onCheckEvent;

    public ActionCheckedChangedListener(Action<bool> onCheckEvent)
    {
        _onCheckEvent = onCheckEvent;
    }

    public void OnCheckedChanged(CompoundButton? buttonView, bool isChecked)
    {
        _onCheckEvent(isChecked);
    }

    public void OnCheckedChanged(MaterialCardView? view, bool isChecked)
    {
        _onCheckEvent(isChecked);
    }
}
