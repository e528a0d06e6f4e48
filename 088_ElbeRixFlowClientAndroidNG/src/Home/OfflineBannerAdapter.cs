/*
 * Wraps the menu adapter and can put one offline banner row at position 0, shifting every inner
 * position by the banner count of 0 or 1. The banner is shown while an attention value exists, and
 * SetAttention inserts, removes or refreshes that row as the value changes. The inner adapter's
 * notifyee is built from the live banner count and this adapter, tying the inner adapter's change
 * notices to this outer list. Tapping the banner runs the preferences entry of the navigation
 * drawer menu.
 */
using Android.App;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Google.Android.Material.Navigation;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Framework.Util;
using R = ElbeRix.Flow.Client.Android.NG.Resource.Id;
using RLayout = ElbeRix.Flow.Client.Android.NG.Resource.Layout;
using AndroidWidget = global::Android.Widget;


namespace ElbeRix.Flow.Client.Android.NG.Home;

internal class OfflineBannerAdapter
    : GridLayoutRecyclerViewAdapter
{
    private readonly Activity _activity;

    /// <summary>
    /// Tracks whether the banner row is present; only SetAttention changes it after construction.
    /// </summary>
    private bool _isVisible;

    private readonly MenuCollectionAdapter _inner;

    private IMaybe<OfflineAttention> _attention;

    public OfflineBannerAdapter(
        Activity activity,
        MenuCollectionAdapter inner,
        IMaybe<OfflineAttention> attention)
    {
        _activity = activity;
        _inner = inner;
        _attention = attention;
        _isVisible = attention.IsSome();
        // The lambda reads MyCount on each call, so the shift follows later banner changes.
        _inner.SetNotifyee(new RangeShiftedNotifyee(() => MyCount, this));
    }

    private void OnClickedBanner()
    {
        // The drawer view is disposed after use; if it is not found, the tap does nothing.
        using var navigationView = _activity.FindViewById<NavigationView>(Resource.Id.nav_drawer);
        if (navigationView == null) return;
        navigationView.Menu.PerformIdentifierAction(R.PrefMenu, 0);
    }

    public bool IsVisible => _isVisible;

    public override int ItemCount => MyCount + _inner.ItemCount;

    private int MyCount => _isVisible ? 1 : 0;

    public void SetAttention(IMaybe<OfflineAttention> attention)
    {
        _attention = attention;

        // When visibility stays the same, a shown banner is rebound so the new message appears,
        // and a hidden one needs no notice.
        if (attention.IsSome() == _isVisible)
        {
            if (_isVisible)
                NotifyItemChanged(0);

            return;
        }

        _isVisible = _attention.IsSome();

        if (!_isVisible)
            NotifyItemRangeRemoved(0, 1);
        else
            NotifyItemRangeInserted(0, 1);
    }

    public override int ResourceIdForPosition(int position)
    {
        // Example: with the banner shown, position 3 maps to inner row 2.
        if (position < MyCount)
            return RLayout.hom_title_row_ng;

        return _inner.ResourceIdForPosition(position - MyCount);
    }

    public override RecyclerView.ViewHolder Create(global::Android.Views.View itemView, int resourceId)
    {
        if (resourceId == RLayout.hom_title_row_ng)
            return new DisposalBagRecyclerViewHolder(itemView);

        return _inner.Create(itemView, resourceId);
    }

    public override void Bind(RecyclerView.ViewHolder viewHolder, int position)
    {
        if (position < MyCount)
        {
            var holder = (DisposalBagRecyclerViewHolder) viewHolder;
            // The banner text is the attention message.
            _attention.IfSome(a => holder.GetView<TextView>(R.NoInternetText).Text = a.AttentionMessage);
            viewHolder.ItemView.SetOnClickListener(new ActionClickListener(OnClickedBanner));    
            return;
        }

        _inner.Bind(viewHolder, position - MyCount);
    }

    public override bool IsFullWidth(int position)
    {
        // && binds tighter than ||, so a shown banner at 0 is full width without asking the inner
        // adapter about position -1.
        return _isVisible && position == 0 || _inner.IsFullWidth(position - MyCount);
    }

    public override void SetDisplayMode(Flow.Client.Presenter.Home.HomeViewDisplayMode displayMode)
        => _inner.SetDisplayMode(displayMode);
}
