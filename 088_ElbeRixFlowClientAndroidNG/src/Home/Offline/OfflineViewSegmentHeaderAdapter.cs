/*
 * Supplies the "my work" header row for the composite offline list. It shows one row while the
 * shouldShow callback returns true and writes the given text into that row's header view. It
 * always uses one layout, so both resource id queries answer with it.
 */
using System;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;

namespace ElbeRix.Flow.Client.Android.NG.Home.Offline;

class OfflineViewSegmentHeaderAdapter : ComposableRecyclerViewAdapter
{
    private readonly string _text;
    private readonly Func<bool> _shouldShow;
    private readonly int _resourceId = Resource.Layout.offline_view_pending_work_row;

    public OfflineViewSegmentHeaderAdapter(string text, Func<bool> shouldShow)
    {
        _text = text;
        _shouldShow = shouldShow;
    }

    /// <summary>
    /// Re-evaluated on every read, so the header follows the current count of the adapter it
    /// precedes.
    /// </summary>
    public override int ItemCount => _shouldShow() ? 1 : 0;

    public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position)
    {
        viewHolder.TextView(Resource.Id.header_text_view).Text = _text;
    }

    public override RecyclerView.ViewHolder Create(View itemView, int resourceId)
    {
        return new DisposalBagRecyclerViewHolder(itemView);
    }

    public override bool CreatesResourceId(int resourceId)
    {
        return resourceId == _resourceId;
    }

    public override int ResourceIdForPosition(int position)
    {
        return _resourceId;
    }
}
