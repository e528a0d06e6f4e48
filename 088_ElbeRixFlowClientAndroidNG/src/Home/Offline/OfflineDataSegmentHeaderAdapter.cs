/*
 * Supplies a header row that the offline fragment places above the offline data list in a
 * composite recycler adapter. It shows one row while the shouldShow callback returns true and none
 * otherwise. The row gets the title text, and its download-all area runs the given action when
 * clicked. The row always uses one layout, so CreatesResourceId and ResourceIdForPosition both
 * answer with that id.
 */
using System;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;

namespace ElbeRix.Flow.Client.Android.NG.Home.Offline
{
    class OfflineDataSegmentHeaderAdapter : ComposableRecyclerViewAdapter
    {
        private readonly string _text;
        private readonly Func<bool> _shouldShow;
        private readonly Action _downloadAllAction;
        private readonly int _resourceId = Resource.Layout.offline_view_data_row;

        public OfflineDataSegmentHeaderAdapter(string text, Func<bool> shouldShow, Action downloadAllAction)
        {
            _text = text;
            _shouldShow = shouldShow;
            _downloadAllAction = downloadAllAction;
        }

        /// <summary>
        /// The callback is evaluated on every read, so the header appears or disappears as its
        /// answer changes, with no state kept here.
        /// </summary>
        public override int ItemCount => _shouldShow() ? 1 : 0;

        public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position)
        {
            viewHolder.TextView(Resource.Id.title_text_view).Text = _text;
            // A fresh listener is attached on each bind; the null-conditional call turns a null
            // action into a no-op click.
            viewHolder.ViewGroup(Resource.Id.download_all_view_group).SetOnClickListener(
                new ActionClickListener(() => _downloadAllAction?.Invoke()));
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
}
