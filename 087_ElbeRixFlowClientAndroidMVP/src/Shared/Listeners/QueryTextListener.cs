using Android.Widget;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.MVP.Shared.Listeners
{
    /// <summary>
    /// Sends query text changes and submissions from either the framework or the AndroidX
    /// SearchView to two separate actions.
    /// </summary>
    public class QueryTextListener : Object, SearchView.IOnQueryTextListener, AndroidX.AppCompat.Widget.SearchView.IOnQueryTextListener
    {
        private readonly System.Action<string> _onQueryChangeEvent;
        private readonly System.Action<string> _onQuerySubmitEvent;

        public QueryTextListener(System.Action<string> onQueryChangeEvent, System.Action<string> onQuerySubmitEvent)
        {
            _onQueryChangeEvent = onQueryChangeEvent;
            _onQuerySubmitEvent = onQuerySubmitEvent;
        }

        public bool OnQueryTextChange(string newText)
        {
            _onQueryChangeEvent.Invoke(newText);
            // True marks the change as handled by this listener.
            return true;
        }

        public bool OnQueryTextSubmit(string query)
        {
            _onQuerySubmitEvent.Invoke(query);
            // True tells the SearchView the query was handled, so it does not run its default
            // submit action.
            return true;
        }
    }
}
