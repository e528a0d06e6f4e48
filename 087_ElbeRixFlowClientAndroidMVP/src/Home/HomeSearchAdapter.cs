/*
 * Feeds search suggestions into an Android list. FlowFilter runs the HomeSearchProvider query for
 * the typed text and copies the hits into a Java list. When the results are published, it hands
 * them to HomeSearchAdapter, which clears and refills its items and notifies the list. GetView
 * inflates or reuses a row, fills in the title, description, paused chip and coloured icon, and
 * wires a row click to the caller's action. HomeOnSuggestionListener separately turns a suggestion
 * position into a result and runs an action on it.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Chip;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Graphics;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Presenter.Home;
using ElbeRix.Flow.Client.Presenter.Utilities;
using ElbeRix.Framework.Util;
using Filter = Android.Widget.Filter;
using Object = Java.Lang.Object;

namespace ElbeRix.Flow.Client.Android.MVP.Home
{
    public class HomeOnSuggestionListener : Object, AndroidX.AppCompat.Widget.SearchView.IOnSuggestionListener
    {
        private readonly Func<int, HomeSearchResult> _getItem;
        private readonly Action<HomeSearchResult> _executeItem;

        public HomeOnSuggestionListener(Func<int, HomeSearchResult> getItem, Action<HomeSearchResult> executeItem)
        {
            _getItem = getItem;
            _executeItem = executeItem;
        }

        public bool OnSuggestionClick(int position)
        {
            // Null-conditional calls: a missing executeItem does nothing, and a missing getItem
            // passes null to executeItem.
            _executeItem?.Invoke(_getItem?.Invoke(position));
            // Returning true tells SearchView the click was handled, so its default suggestion
            // handling is skipped.
            return true;
        }

        /// <summary>
        /// Selection is consumed without any action.
        /// </summary>
        public bool OnSuggestionSelect(int position) => true;
    }

    public class HomeSearchAdapter : ArrayAdapter<HomeSearchResult>
    {
        public static readonly int HomeSearchResultResourceId = Resource.Layout.Item_Home_SearchItem;

        private readonly IHomeViewStrings _homeViewStrings;
        private readonly IIconResolver _iconResolver;
        private readonly IColorMixer _colorMixer;
        private readonly Action<HomeSearchResult> _onClick;
        private readonly FlowFilter _filter;

        public HomeSearchAdapter(Context context, int textViewResourceId, HomeSearchProvider homeSearchProvider,
            IHomeViewStrings homeViewStrings, IIconResolver iconResolver, IColorMixer colorMixer,
            Action<HomeSearchResult> onClick) : base(context, textViewResourceId)
        {
            _homeViewStrings = homeViewStrings;
            _iconResolver = iconResolver;
            _colorMixer = colorMixer;
            _onClick = onClick;

            // The filter calls UpdateSearchResult whenever it publishes results, which ties
            // filtering to this adapter's item list.
            _filter = new FlowFilter(homeSearchProvider, UpdateSearchResult);
        }

        /// <summary>
        /// Android widgets ask the adapter for its Filter, so this override routes typed text
        /// through the provider search.
        /// </summary>
        public override Filter Filter => _filter;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var result = convertView;
            // A recycled convertView is reused. A new row is inflated with no parent, so no parent
            // layout params are applied.
            if (result == null)
            {
                var inflater = LayoutInflater.FromContext(parent.Context);
                result = inflater.Inflate(HomeSearchResultResourceId, null);
            }

            var listItem = GetItem(position);

            // A fresh listener is attached on every bind so a recycled row always acts on the item
            // it currently shows.
            result.FindViewById<ViewGroup>(Resource.Id.homeSearchItemView)
                .SetOnClickListener(new ActionClickListener(() => { _onClick?.Invoke(listItem); }));

            result.FindViewById<TextView>(Resource.Id.searchItemTitle).Text = listItem.Title;
            var descriptionTextView = result.FindViewById<TextView>(Resource.Id.searchItemDesc);
            descriptionTextView.Text = listItem.Description;
            // An empty description collapses the view with Gone, so it takes no space.
            descriptionTextView.Visibility = descriptionTextView.Text.Length > 0 ? ViewStates.Visible : ViewStates.Gone;
            result.FindViewById<Chip>(Resource.Id.itemPaused).Visibility = listItem.IsPaused ? ViewStates.Visible : ViewStates.Gone;
            // The chip only serves as a label: it is disabled and not clickable, with fixed black
            // text.
            result.FindViewById<Chip>(Resource.Id.itemPaused).Enabled = false;
            result.FindViewById<Chip>(Resource.Id.itemPaused).Clickable = false;
            result.FindViewById<Chip>(Resource.Id.itemPaused).SetTextColor(Color.Black);
            result.FindViewById<Chip>(Resource.Id.itemPaused).Text = _homeViewStrings.Paused;

            var imageView = result.FindViewById<ImageView>(Resource.Id.searchItemIcon);
            imageView.SetImageDrawable(_iconResolver.Resolve(listItem.Icon).GetIcon());
            // The icon tint follows the colour mixer's text colour for the background: white when
            // it chooses white, otherwise black, contrasting with the background set below.
            imageView.SetColorFilter(
                _colorMixer.CreateTextColor(listItem.ColorCode).Equals(Presenter.Values.ColorCode.White)
                    ? Color.White
                    : Color.Black, PorterDuff.Mode.SrcIn);
            imageView.SetBackgroundColor(listItem.ColorCode.ToAndroidColor());

            return result;
        }

        private void UpdateSearchResult(JavaList<HomeSearchResult> searchResults)
        {
            #pragma warning disable XA0005

            // The items are cleared before the new results are added, so nothing from the previous
            // search survives. NotifyDataSetChanged then redraws the list.
            Clear();
            AddAll(searchResults);
            NotifyDataSetChanged();

            #pragma warning restore XA0005
        }
    }

    public class FlowFilter : Filter
    {
        private readonly HomeSearchProvider _homeSearchProvider;
        private readonly Action<JavaList<HomeSearchResult>> _notifyFilterChange;

        public FlowFilter(HomeSearchProvider homeSearchProvider, Action<JavaList<HomeSearchResult>> notifyFilterChange)
        {
            _homeSearchProvider = homeSearchProvider;
            _notifyFilterChange = notifyFilterChange;
        }

        protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
        {
            // A null constraint yields FilterResults with null Values, which PublishResults
            // ignores, so the list keeps its previous items.
            if (constraint == null) return new FilterResults();

            #pragma warning disable XA0005
            
            // copy results out of enumerable into a java list so we can pass results to other threads
            var javaResultList = new JavaList<HomeSearchResult>();
            // PerformFiltering runs on the filter's worker thread, so the provider search runs off
            // the UI thread.
            _homeSearchProvider.Search(constraint.ToString()).ForEach(item => javaResultList.Add(item));

            return new FilterResults
            {
                Values = javaResultList,
                Count = javaResultList.Count
            };
        }

        protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
        {
            // Runs on the UI thread. The cast holds because PerformFiltering only stores a
            // JavaList<HomeSearchResult> in Values.
            if (results.Values != null) _notifyFilterChange((JavaList<HomeSearchResult>)results.Values);
        }
    }
}
