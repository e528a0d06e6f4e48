/*
 * Runs a delegate on long click and returns true, telling Android the long click is consumed so no
 * regular click follows it.
 */
using Android.Views;
using Java.Lang;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Listeners;

public class ActionItemLongSelectedListener : Object, View.IOnLongClickListener
{
    private readonly Action _longPressAction;

    public ActionItemLongSelectedListener(Action longPressAction)
    {
        _longPressAction = longPressAction;
    }

    public bool OnLongClick(View? v)
    {
        _longPressAction();
        return true;
    }
}
