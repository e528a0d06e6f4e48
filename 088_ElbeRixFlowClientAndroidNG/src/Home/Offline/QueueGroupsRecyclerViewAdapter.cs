/*
 * Lists queue groups for the offline screen, one row per group. Each row shows an icon, date
 * range, name, processed text and status. Clicks are forwarded to the listener. The adapter owns a
 * private copy of the groups. UpdateQueueGroup swaps one entry by id and refreshes only that row.
 * A running group shows a progress bar instead of the status icon.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Graphics;
using Android.Views;
using AndroidX.Core.Content;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Home.Offline;

class QueueGroupsRecyclerViewAdapter : ComposableRecyclerViewAdapter
{
    private readonly IIconResolver _iconResolver;
    private readonly IQueueGroupClickListener _queueGroupClickListener;
    private readonly List<QueueGroup> _queueGroups;
    private readonly int _resourceId = Resource.Layout.offline_view_queue_group_row;


    public QueueGroupsRecyclerViewAdapter(IIconResolver iconResolver,
        IReadOnlyList<QueueGroup> queueGroups, IQueueGroupClickListener queueGroupClickListener)
    {
        _iconResolver = iconResolver;
        _queueGroupClickListener = queueGroupClickListener;
        // ToList copies the incoming list, so replacing entries in UpdateQueueGroup does not
        // change the caller's list.
        _queueGroups = queueGroups.ToList();
    }

    public override int ItemCount => _queueGroups.Count;

    public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position)
    {
        var queueGroup = _queueGroups[position];

        // The lambda captures the group bound at this moment. A later update rebinds the row and
        // attaches a new listener with the new group.
        viewHolder.ItemView.SetOnClickListener(
            new ActionClickListener(() => { _queueGroupClickListener.OnQueueGroupClicked(queueGroup); })
        );

        viewHolder.ImageView(Resource.Id.queue_group_icon)
            .SetImageDrawable(_iconResolver.Resolve(queueGroup.Icon()).GetIcon());

        viewHolder.ImageView(Resource.Id.queue_group_icon).SetColorFilter(Color.Black, PorterDuff.Mode.SrcIn);

        // The date range text is computed against the current time and culture at bind time, so it
        // only refreshes when the row is rebound.
        viewHolder.TextView(Resource.Id.group_time).Text =
            queueGroup.DateRangeText(DateTime.Now, CultureInfo.CurrentCulture);

        viewHolder.TextView(Resource.Id.queue_group_name).Text = queueGroup.Name();

        viewHolder.TextView(Resource.Id.group_processes).Text = queueGroup.Processed();

        // The status icon is set only for non-running groups. For a running group the icon view is
        // hidden below and the progress bar shown, so its stale drawable is never visible.
        if (queueGroup.Status() != TransactionStatus.Running)
        {
            viewHolder.ImageView(Resource.Id.query_group_status).SetImageDrawable(
                ContextCompat.GetDrawable(viewHolder.ItemView.Context, queueGroup.Status().ProgressIcon()));

            viewHolder.ImageView(Resource.Id.query_group_status).SetColorFilter(
                queueGroup.Status().GetIconColor(viewHolder.ItemView.Context), PorterDuff.Mode.SrcIn);
        }

        viewHolder.ImageView(Resource.Id.query_group_status).Visibility = queueGroup.Status() != TransactionStatus.Running 
            ? ViewStates.Visible 
            : ViewStates.Gone;
        
        viewHolder.ProgressBar(Resource.Id.query_group_progress_bar).Visibility = queueGroup.Status() == TransactionStatus.Running 
            ? ViewStates.Visible 
            : ViewStates.Gone;
    }

    public void UpdateQueueGroup(QueueGroup queueGroup)
    {
        // Groups are matched by Id. An update for an id not in the list is dropped without
        // notifying.
        var index = _queueGroups.FirstIndexWhere(q => q.Id().Equals(queueGroup.Id()));
        if (index < 0)
            return;

        _queueGroups[index] = queueGroup;
        NotifyItemChanged(index);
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
