using Android.Views;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Listeners
{
    /// <summary>
    /// Adapts a plain Action to Android's click listener; every click invokes it, and the clicked
    /// view is not passed on.
    /// </summary>
    public class ActionClickListener : Object, View.IOnClickListener
    {
        private readonly System.Action _onClickEvent;

        public ActionClickListener(System.Action onClickEvent)
        {
            _onClickEvent = onClickEvent;
        }

        public void OnClick(View v)
            => _onClickEvent.Invoke();
    }
}
