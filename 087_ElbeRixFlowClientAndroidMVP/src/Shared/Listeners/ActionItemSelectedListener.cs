using Android.Widget;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Listeners
{
    /// <summary>
    /// Sends AdapterView selection events to two actions. One receives the position of the selected
    /// item, the other runs when the selection becomes empty. The view and row id are dropped.
    /// </summary>
    public class ActionItemSelectedListener : Object, AdapterView.IOnItemSelectedListener
    {
        private readonly System.Action<int> _onSelectedAction;
        private readonly System.Action _onNothingSelectedAction;

        public ActionItemSelectedListener(System.Action<int> onSelectedAction, System.Action onNothingSelectedAction)
        {
            _onSelectedAction = onSelectedAction;
            _onNothingSelectedAction = onNothingSelectedAction;
        }

        public void OnItemSelected(AdapterView parent, global::Android.Views.View view, int position, long id)
            => _onSelectedAction.Invoke(position);

        public void OnNothingSelected(AdapterView parent)
            => _onNothingSelectedAction.Invoke();
    }
}
