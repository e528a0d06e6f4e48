/*
 * Binds each (name, value, optional color) triple to one grid record field row that is inflated
 * from a single layout. Bind fills the name and value texts and hides the separator on the first
 * row, so separators appear only between fields. The color indicator is shown only when a color is
 * present. Its tint is still set every time, with white as the fallback.
 */
using ElbeRix.Flow.Client.Android.NG.ViewHelpers;
using System.Collections.Generic;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Execution.Controls.Grid.Record
{
    class GridRecordFieldsAdapter : ViewGroupAdapter<(string, string, IMaybe<ColorCode>)>
    {
        public GridRecordFieldsAdapter(IReadOnlyCollection<(string, string, IMaybe<ColorCode>)> fields, LayoutInflater inflater) : base(fields, inflater)
        {
        }
        
        public override bool AllowRebind => true;

        public override void Bind(View view, (string, string, IMaybe<ColorCode>) item, int index)
        {
            var (name, value, colorCode) = item;

            // Each `using` lookup releases its managed wrapper when Bind returns. The view itself
            // stays in the row layout.
            using var separator = view.FindViewById(Resource.Id.grid_record_separator);

            // Index 0 gives Gone and index 1 or more gives Visible, so a record with three fields
            // shows two separators.
            separator.Visibility = index == 0 ?
                ViewStates.Gone :
                ViewStates.Visible;

            using var fieldName = view.FindViewById<TextView>(Resource.Id.grid_record_field_name);
            fieldName.Text = name;

            using var fieldValue = view.FindViewById<TextView>(Resource.Id.grid_record_field_value);
            fieldValue.Text = value;

            using var rowColor = view.FindViewById<PerfectSquareTextView>(Resource.Id.row_element_color_code_indicator);

            rowColor.Visibility = colorCode.IsSome() ? ViewStates.Visible : ViewStates.Gone;

            // The white fallback is applied even when the indicator is hidden, so a reused view
            // never keeps an earlier row's color.
            var color = colorCode.Select(x => x.ToAndroidColor()).Otherwise(ColorCode.White.ToAndroidColor());

            // A single empty state set matches every view state, so this one color applies in all
            // states.
            rowColor.BackgroundTintList = new ColorStateList(
                new[] { new int[] { } },
                new[] { (int) color }
            );
        }

        public override int GetResourceId(
          (string, string, IMaybe<ColorCode>) item,
          int index
        )
        {
            // The same field layout is used for every item and index.
            return Resource.Layout.control_content_grid_record_field;
        }
    }
}
