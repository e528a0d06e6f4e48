/*
 * Wraps a MenuCollectionAdapter and places an optional offline banner row at position 0, ahead of
 * the inner rows. MyCount is 1 while the banner shows and 0 otherwise, and positions handed to the
 * inner adapter are shifted down by it. The inner adapter's change notices go through a
 * RangeShiftedNotifyee built on MyCount, so they land at shifted positions. SetAttention shows,
 * hides or refreshes the banner with the matching notice, and tapping the banner triggers the
 * offline item of the navigation menu.
 */
using Android.App;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Navigation;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    class OfflineBannerAdapter : GridLayoutRecyclerViewAdapter
    {
        private readonly Activity _activity;
        private bool _isVisible;

        private readonly MenuCollectionAdapter _inner;
        private IMaybe<OfflineAttention> _attention;

        public OfflineBannerAdapter(Activity activity, MenuCollectionAdapter inner,
                                    IMaybe<OfflineAttention> attention)
        {
            _activity = activity;
            _inner = inner;
            _attention = attention;
            _isVisible = attention.IsSome();

            _inner.SetNotifyee(new RangeShiftedNotifyee(() => MyCount, this));
        }

        private void OnClickedBanner()
        {
            // The using block disposes the Java wrapper. Without a navigation drawer, the tap does
            // nothing.
            using (var navigationView = _activity.FindViewById<NavigationView>(Resource.Id.nav_view))
            {
                if (navigationView == null)
                    return;

                navigationView.Menu.PerformIdentifierAction(Resource.Id.menu_item_offline, MenuPerformFlags.None);
            }
        }

        public bool IsVisible => _isVisible;

        public override int ItemCount => MyCount + _inner.ItemCount;

        private int MyCount => _isVisible ? 1 : 0;

        public void SetAttention(IMaybe<OfflineAttention> attention)
        {
            _attention = attention;
            // No change in visibility: a visible banner is refreshed at row 0, and an absent one
            // needs nothing.
            if (attention.IsSome() == _isVisible)
            {
                if (_isVisible)
                    NotifyItemChanged(0);
                return;
            }

            // Updating the flag before notifying means ItemCount already reflects the change when
            // RecyclerView asks.
            _isVisible = _attention.IsSome();

            if (!_isVisible)
                NotifyItemRangeRemoved(0, 1);
            else
                NotifyItemRangeInserted(0, 1);
        }

        public override int ResourceIdForPosition(int position)
            => position < MyCount ? Resource.Layout.Item_Home_Offline_Attention : _inner.ResourceIdForPosition(position - MyCount);

        public override RecyclerView.ViewHolder Create(View itemView, int resourceId)
        {
            if (resourceId == Resource.Layout.Item_Home_Offline_Attention)
                return new DisposalBagRecyclerViewHolder(itemView);
            return _inner.Create(itemView, resourceId);
        }

        public override void Bind(RecyclerView.ViewHolder viewHolder, int position)
        {
            if (position < MyCount)
            {
                var holder = (DisposalBagRecyclerViewHolder)viewHolder;
                _attention.IfSome(a => holder.View<global::Android.Widget.TextView>(Resource.Id.offlineBannerAttentionText).Text = a.AttentionMessage);
                // Hook up click for whole card to clicking the menu item for offline mode.
                viewHolder.ItemView.SetOnClickListener(new ActionClickListener(OnClickedBanner));
            }
            else
                _inner.Bind(viewHolder, position - MyCount);
        }

        /// <summary>
        /// Example: with the banner shown, position 3 asks the inner adapter about position 2.
        /// </summary>
        public override bool IsFullWidth(int position)
            => (_isVisible && position == 0) || _inner.IsFullWidth(position - MyCount);

        public override void SetDisplayMode(HomeViewDisplayMode displayMode) => _inner.SetDisplayMode(displayMode);
    }
}
