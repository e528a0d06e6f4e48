/*
 * Feeds a recycler list of suitcase cards, all built from one card layout. Each bind fills the
 * card's icon, title, description, error text and progress bar from the suitcase's current state.
 * The adapter keeps its own mutable copy of the suitcases: Update swaps in one suitcase matched by
 * Id, and UpdateSuitcases replaces the whole list, each notifying the recycler of the rows it
 * touched. Card taps and the download-all action go to the click listener.
 */
using System.Globalization;
using Android.Graphics;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Home.Offline
{
    class SuitcasesRecyclerViewAdapter : ComposableRecyclerViewAdapter
    {
        private readonly IIconResolver _iconResolver;
        private readonly IOfflineViewStrings _strings;
        private readonly IDateTimeStrings _dateTimeStrings;
        private readonly ISuitcaseClickListener _clickListener;
        /// <summary>
        /// Copied in the constructor, so Update and UpdateSuitcases never change the caller's list.
        /// </summary>
        private readonly List<Suitcase> _suitcases;

        public SuitcasesRecyclerViewAdapter(IReadOnlyList<Suitcase> suitcases, IIconResolver iconResolver, IOfflineViewStrings strings, IDateTimeStrings dateTimeStrings, ISuitcaseClickListener clickListener)
        {
            _iconResolver = iconResolver;
            _suitcases = suitcases.ToList();
            _strings = strings;
            _dateTimeStrings = dateTimeStrings;
            _clickListener = clickListener;
        }

        public override int ItemCount => _suitcases.Count;

        /// <summary>
        /// Every position uses this one layout, which CreatesResourceId and ResourceIdForPosition
        /// both rely on.
        /// </summary>
        int _resourceId = Resource.Layout.card_suitcase;

        public override void BindTyped(DisposalBagRecyclerViewHolder viewHolder, int position)
        {
            var suitcase = _suitcases[position];

            // A new listener is set on every bind, so a recycled card reports the suitcase now
            // bound to it rather than an earlier one.
            viewHolder.ItemView.SetOnClickListener(new ActionClickListener(() => _clickListener.OnSuitcaseClicked(suitcase)));
            viewHolder.ImageView(Resource.Id.cardSuitcase_icon).SetImageDrawable(_iconResolver.Resolve(suitcase.Icon()).GetIcon());
            // Tints the resolved icon solid black whatever its own colors.
            viewHolder.ImageView(Resource.Id.cardSuitcase_icon)
                .SetColorFilter(global::Android.Graphics.Color.Black, PorterDuff.Mode.SrcIn);


            viewHolder.TextView(Resource.Id.cardSuitcase_title).Text = suitcase.Title();
            var desc = viewHolder.TextView(Resource.Id.cardSuitcase_description);
            // Shows the fixed text when the suitcase yields no description for the current time
            // and culture.
            desc.Text = suitcase.GetDescriptionText(DateTime.Now, _strings, _dateTimeStrings, CultureInfo.CurrentCulture).Otherwise("Tap to download");
            desc.SetTextColor(suitcase.GetDescriptionTextColor().ToAndroidColor());

            var errorTextView = viewHolder.TextView(Resource.Id.cardSuitcase_error);
            // Visibility depends only on the DownloadFailed status; the text below is replaced
            // only when Error() has a value.
            errorTextView.Visibility = suitcase.Status() == SuitcaseStatus.DownloadFailed ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            suitcase.Error().IfSome(t => errorTextView.Text = t);

            // The progress bar appears only while the suitcase reports it is downloading.
            viewHolder.ProgressBar(Resource.Id.cardSuitcase_progressBar).Visibility = suitcase.IsDownloading() ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
        }

        public void Update(Suitcase suitcase)
        {
            // Matches by Id rather than by reference; when no suitcase has that Id the index is
            // below zero and the update is ignored.
            var index = _suitcases.FirstIndexWhere(s => s.Id == suitcase.Id);
            if (index >= 0)
            {
                _suitcases[index] = suitcase;
                NotifyItemChanged(index);
            }
        }

        public void UpdateSuitcases(IReadOnlyList<Suitcase> newSuitcases)
        {
            var oldCount = _suitcases.Count;
            _suitcases.Clear();
            _suitcases.AddRange(newSuitcases);
            // Passes both counts so the recycler can reconcile lists of different lengths, for
            // example 3 old rows replaced by 5 new ones.
            NotifyItemRangeReplaced(0, oldCount, _suitcases.Count);
        }

        public void StartDownloadAll()
        {
            // Hands over the adapter's own list rather than a copy, so a later UpdateSuitcases
            // changes what the listener holds.
            _clickListener.OnDownloadAllClicked(_suitcases);
        }

        public override RecyclerView.ViewHolder Create(global::Android.Views.View itemView, int resourceId)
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
