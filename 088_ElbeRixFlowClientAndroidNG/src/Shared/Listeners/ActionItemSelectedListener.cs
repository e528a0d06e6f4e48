/*
 * Bridges an AdapterView selection listener to two delegates: one receives the selected position,
 * and the other runs when the selection becomes empty. The row id and view are dropped, so callers
 * must map positions back to their own data.
 */
using System;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Listeners;

public class ActionItemSelectedListener : Object, AdapterView.IOnItemSelectedListener
{
    private readonly Action<int> _onSelectedAction;
    private readonly Action _onNothingSelectedAction;

    public ActionItemSelectedListener(Action<int> onSelectedAction, Action onNothingSelectedAction)
    {
        _onSelectedAction = onSelectedAction;
        _onNothingSelectedAction = onNothingSelectedAction;
    }

    public void OnItemSelected(AdapterView? parent, View? view, int position, long id)
    {
        _onSelectedAction(position);
    }

    public void OnNothingSelected(AdapterView? parent)
    {
        _onNothingSelectedAction();
    }
}
