/*
 * Binds search hits to rows built from the home_search_result layout. The adapter exposes a
 * FlowFilter whose published results replace its contents through UpdateSearchResult. GetView
 * fills each row's title, description, paused chip and coloured icon, and wires row taps to the
 * onClick callback.
 */
namespace ElbeRix.Flow.Client.Android.NG.Home
{
    using System;
    using global::Android.Content;
    using global::Android.Graphics;
    using global::Android.Runtime;
    using global::Android.Views;
    using global::Android.Widget;
    using Google.Android.Material.Chip;
    using ElbeRix.Flow.Client.Android.NG.Shared;
    using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
    using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
    using ElbeRix.Flow.Client.Presenter.Home;
    using ElbeRix.Flow.Client.Presenter.Utilities;
    using ElbeRix.Flow.Client.Presenter.Values;

    public class HomeSearchAdapter : ArrayAdapter<HomeSearchResult>
    {
        public static readonly int HomeSearchResultResourceId = Resource.Layout.home_search_result;

        private readonly IHomeViewStrings _homeViewStrings;
        private readonly IIconResolver _iconResolver;
        private readonly IColorMixer _colorMixer;
        private readonly Action<HomeSearchResult> _onClick;

        private readonly FlowFilter _filter;

        public HomeSearchAdapter(
            Context context,
            int textViewResourceId,
            HomeSearchProvider homeSearchProvider,
            IHomeViewStrings homeViewStrings,
            IIconResolver iconResolver,
            IColorMixer colorMixer,
            Action<HomeSearchResult> onClick)
            : base(context, textViewResourceId)
        {
            _homeViewStrings = homeViewStrings;
            _iconResolver = iconResolver;
            _colorMixer = colorMixer;
            _onClick = onClick;

            _filter = new FlowFilter(homeSearchProvider, UpdateSearchResult);
        }

        /// <summary>
        /// Widgets that filter this adapter receive the FlowFilter built in the constructor.
        /// </summary>
        public override Filter Filter => _filter;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                // Recycled rows are reused; a new row is inflated without a parent.
                view = LayoutInflater.FromContext(parent.Context).Inflate(HomeSearchResultResourceId, null);
            }

            HomeSearchResult item = GetItem(position);

            // A fresh listener is attached on every bind and captures this position's item, so a
            // recycled row always reports the item it currently shows.
            view.FindViewById<ViewGroup>(Resource.Id.home_search_item_container).SetOnClickListener(
                new ActionClickListener(() => _onClick?.Invoke(item)));

            view.FindViewById<TextView>(Resource.Id.home_search_result_title).Text = item.Title;
            TextView descriptionView = view.FindViewById<TextView>(Resource.Id.home_search_result_description);
            descriptionView.Text = item.Description;
            // Rows with an empty description hide that view, so no blank line remains.
            descriptionView.Visibility = descriptionView.Text.Length > 0 ? ViewStates.Visible : ViewStates.Gone;
            view.FindViewById<Chip>(Resource.Id.home_search_result_isPaused).Visibility = item.IsPaused ? ViewStates.Visible : ViewStates.Gone;
            view.FindViewById<Chip>(Resource.Id.home_search_result_isPaused).Enabled = false;
            view.FindViewById<Chip>(Resource.Id.home_search_result_isPaused).Clickable = false;
            view.FindViewById<Chip>(Resource.Id.home_search_result_isPaused).SetTextColor(global::Android.Graphics.Color.Black);
            view.FindViewById<Chip>(Resource.Id.home_search_result_isPaused).Text = _homeViewStrings.Paused;

            ImageView imageView = view.FindViewById<ImageView>(Resource.Id.home_search_result_icon);
            imageView.SetImageDrawable(_iconResolver.Resolve(item.Icon).GetIcon());

            ColorCode textColor = _colorMixer.CreateTextColor(item.ColorCode);
            // The icon is tinted white when the mixer picks white text for the item's colour, and
            // black otherwise, over a background of that colour.
            imageView.SetColorFilter(textColor.Equals(ColorCode.White) ? global::Android.Graphics.Color.White : global::Android.Graphics.Color.Black, PorterDuff.Mode.SrcIn);
            imageView.SetBackgroundColor(item.ColorCode.ToAndroidColor());
            
            return view;
        }

        /// <summary>
        /// Receives the filter's results, clears all rows, adds the new list and redraws.
        /// </summary>
        private void UpdateSearchResult(JavaList<HomeSearchResult> searchResults)
        {
            Clear();
            AddAll(searchResults);
            NotifyDataSetChanged();
        }
    }
}
