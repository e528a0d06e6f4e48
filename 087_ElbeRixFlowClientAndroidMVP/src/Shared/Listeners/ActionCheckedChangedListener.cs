using Android.Widget;
using Google.Android.Material.Card;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Listeners
{
    /// <summary>
    /// Sends check-state changes from either a CompoundButton or a MaterialCardView to one Action
    /// of bool, so both widget types can share a handler. The source view is not passed on.
    /// </summary>
    public class ActionCheckedChangedListener : Object, CompoundButton.IOnCheckedChangeListener, MaterialCardView.IOnCheckedChangeListener
    {
        private readonly System.Action<bool> _onCheckEvent;

        public ActionCheckedChangedListener(System.Action<bool> onCheckEvent)
        {
            _onCheckEvent = onCheckEvent;
        }

        public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
            => _onCheckEvent.Invoke(isChecked);

        public void OnCheckedChanged(MaterialCardView view, bool isChecked)
            => _onCheckEvent.Invoke(isChecked);
    }
}
