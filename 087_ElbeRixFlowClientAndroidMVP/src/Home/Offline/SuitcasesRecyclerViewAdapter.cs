/*
 * A segment of the offline list that draws one row per suitcase: a black-tinted icon, the title, a
 * colored status line, an error line and a download progress bar. It keeps its own list of
 * suitcases, which the fragment replaces whole or patches by id, and each change raises
 * notifications for the affected rows. Row taps and the download-all header action go back to the
 * click listener.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Graphics;
using ElbeRix.Flow.Client.Android.MVP.Shared.Listeners;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Home.Offline {
    internal class SuitcasesRecyclerViewAdapter : ComposableRecyclerViewAdapter {
        private readonly IIconResolver _iconResolver;
        private readonly IOfflineViewStrings _strings;
        private readonly IDateTimeStrings _dateTimeStrings;
        private readonly ISuitcaseClickListener _clickListener;
        private readonly List<Suitcase> _suitcases;
        private readonly int _resourceId = Resource.Layout.Item_Offline_Suitcase;

        public SuitcasesRecyclerViewAdapter(
            IReadOnlyList<Suitcase> suitcases,
            IIconResolver iconResolver,
            IOfflineViewStrings strings,
            IDateTimeStrings dateTimeStrings,
            ISuitcaseClickListener clickListener) {
            _iconResolver = iconResolver;
            _strings = strings;
            _dateTimeStrings = dateTimeStrings;
            _clickListener = clickListener;
            // Copied into a list so entries can be replaced without touching the caller's list.
            _suitcases = suitcases.ToList();
        }

        public override int ItemCount => _suitcases.Count;

        public override void BindTyped(
            DisposalBagRecyclerViewHolder viewHolder,
            int position) {
            var suitcase = _suitcases[position];
            // The listener captures this row's suitcase at bind time; after Update rebinds the
            // row, the new object is captured.
            viewHolder.ItemView.SetOnClickListener(new ActionClickListener(() => _clickListener.OnSuitcaseClicked(suitcase)));

            var icon = _iconResolver.Resolve(suitcase.Icon());
            viewHolder.ImageView(Resource.Id.suitcaseIcon).SetImageDrawable(icon.GetIcon());
            viewHolder.ImageView(Resource.Id.suitcaseIcon).SetColorFilter(global::Android.Graphics.Color.Black,
                PorterDuff.Mode.SrcIn);
            viewHolder.TextView(Resource.Id.suitcaseTitle).Text = suitcase.Title();
            var dateTextView = viewHolder.TextView(Resource.Id.suitcaseState);
            // Built from the current time and culture at bind time, so it changes only when the
            // row is rebound; with no description the row reads "Tap to download".
            dateTextView.Text = suitcase.GetDescriptionText(
                DateTime.Now,
                _strings,
                _dateTimeStrings,
                CultureInfo.CurrentCulture)
                .Otherwise("Tap to download");
            dateTextView.SetTextColor(suitcase.GetDescriptionTextColor().ToAndroidColor());

            var errorTextView = viewHolder.TextView(Resource.Id.suitcaseError);
            // Visibility depends on the status alone; the error text is written only when the
            // suitcase has one.
            errorTextView.Visibility = suitcase.Status() == SuitcaseStatus.UnknownError
                ? ViewStates.Visible
                : ViewStates.Gone;
            suitcase.Error().IfSome(t => errorTextView.Text = t);

            var progressBar = viewHolder.ProgressBar(Resource.Id.transactionProgressBar);
            progressBar.Visibility = suitcase.IsDownloading()
                ? ViewStates.Visible
                : ViewStates.Gone;
        }

        /// <summary>
        /// Matches by Id; an unknown id gives a negative index and is ignored, so no row is added.
        /// </summary>
        public void Update(Suitcase suitcase) {
            var index = _suitcases.FirstIndexWhere(s => s.Id == suitcase.Id);
            if (index >= 0) {
                _suitcases[index] = suitcase;
                NotifyItemChanged(index);
            }
        }

        public void UpdateSuitcases(IReadOnlyList<Suitcase> newSuitcases) {
            var oldCount = _suitcases.Count;
            _suitcases.Clear();
            _suitcases.AddRange(newSuitcases);
            // Reports the old rows replaced by the new ones: with 3 old and 5 new suitcases the
            // call is (0, 3, 5).
            NotifyItemRangeReplaced(0, oldCount, _suitcases.Count);
        }

        /// <summary>
        /// Passes the whole current list; the fragment filters out suitcases already downloading.
        /// </summary>
        public void StartDownloadAll() => _clickListener.OnDownloadAllClicked(_suitcases);

        public override RecyclerView.ViewHolder Create(
            View itemView,
            int resourceId) =>
            new DisposalBagRecyclerViewHolder(itemView);

        public override bool CreatesResourceId(int resourceId) => resourceId == _resourceId;

        public override int ResourceIdForPosition(int position) => _resourceId;
    }
}
