using Android.Views;
using ElbeRix.Flow.Client.Presenter;
using System;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Listeners
{
    /// <summary>
    /// Keeps the action in a SingleUse holder and hands it to Do on each click. Whether later
    /// clicks still run it depends on that holder.
    /// </summary>
    public class OneTimeActionClickListener : Object, View.IOnClickListener
    {
        private readonly SingleUse<Action> _onClickEvent;

        public OneTimeActionClickListener(System.Action onClickEvent)
        {
            _onClickEvent = new SingleUse<Action>();
            _onClickEvent.Put(onClickEvent);
        }

        public void OnClick(View v)
            => _onClickEvent.Do(e => e());
    }
}
