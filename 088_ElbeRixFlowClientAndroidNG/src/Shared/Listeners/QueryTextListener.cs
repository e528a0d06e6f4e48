/*
 * Bridges query-text events from both the platform and the AndroidX SearchView to two delegates,
 * one for each edit and one for submit. Both return true, so the SearchView treats a submit as
 * handled and does not launch its default search action.
 */
using System;
using Android.Widget;
using Java.Lang;
using AndroidX.AppCompat.Widget;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.NG.Shared.Listeners;

public class QueryTextListener : Object, global::Android.Widget.SearchView.IOnQueryTextListener, AndroidX.AppCompat.Widget.SearchView.IOnQueryTextListener
{
    private readonly Action<string> _onQueryChangeEvent;
    private readonly Action<string> _onQuerySubmitEvent;

    public QueryTextListener(Action<string> onQueryChangeEvent, Action<string> onQuerySubmitEvent)
    {
        _onQueryChangeEvent = onQueryChangeEvent;
        _onQuerySubmitEvent = onQuerySubmitEvent;
    }

    public bool OnQueryTextChange(string? newText)
    {
        _onQueryChangeEvent(newText!);
        return true;
    }

    public bool OnQueryTextSubmit(string? query)
    {
        _onQuerySubmitEvent(query!);
        return true;
    }
}
