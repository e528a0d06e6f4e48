/*
 * Adapts a .NET delegate to Android's click-listener interface and passes it each clicked view.
 */
using Android.Views;
using System;

namespace ElbeRix.Droid.CalendarControl
{
    class ActionClickListener : Java.Lang.Object, View.IOnClickListener
    {
        readonly Action<View> _action;

        public ActionClickListener(Action<View> action) => _action = action;

        public void OnClick(View v) => _action(v);
    }
}
