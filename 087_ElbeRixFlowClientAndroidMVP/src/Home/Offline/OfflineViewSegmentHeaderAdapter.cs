/*
 * A one-row list segment that shows a text header and vanishes when its condition is false. A
 * composite adapter asks it whether it creates a layout id and which layout each row uses.
 */
using System;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler;

namespace ElbeRix.Flow.Client.Android.MVP.Home.Offline {
    internal class OfflineViewSegmentHeaderAdapter : ComposableRecyclerViewAdapter {
        private readonly string _text;
        private readonly Func<bool> _shouldShow;
        private readonly int _resourceId = Resource.Layout.Item_Home_GroupHeader;

        public OfflineViewSegmentHeaderAdapter(string text, Func<bool> shouldShow) {
            _text = text;
            _shouldShow = shouldShow;
        }

        /// <summary>
        /// Re-evaluated on every query, so the header appears or disappears as the watched segment
        /// fills or empties.
        /// </summary>
        public override int ItemCount => _shouldShow()
            ? 1
            : 0;

        public override void BindTyped(
            DisposalBagRecyclerViewHolder viewHolder,
            int position) => viewHolder.TextView(Resource.Id.homeCategoryText).Text = _text;

        public override RecyclerView.ViewHolder Create(View itemView, int resourceId) =>
            new DisposalBagRecyclerViewHolder(itemView);

        /// <summary>
        /// Claims only the group-header layout, so other segments' view types are not built here.
        /// </summary>
        public override bool CreatesResourceId(int resourceId) => resourceId == _resourceId;

        public override int ResourceIdForPosition(int position) => _resourceId;
    }
}
