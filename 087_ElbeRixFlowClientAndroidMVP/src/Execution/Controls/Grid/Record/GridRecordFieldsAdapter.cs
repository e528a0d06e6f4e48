/*
 * Binds each (key, value, colorCode) field tuple of a grid record into one cell, filling the title
 * text, the value text and a color dot. Every cell uses the same layout. The first cell hides its
 * spacer, so spacers appear only between cells. The dot is visible only when a color code is
 * present, but its tint is set either way, to white when there is none. Each view lookup sits in a
 * using block, so the managed view wrappers are disposed once the cell is bound.
 */
using Android.Graphics;
using Android.Views;
using Android.Widget;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.ViewHelpers;
using ElbeRix.Flow.Client.Presenter.Values;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.MVP.Execution.Controls.Grid.Record
{
    internal class GridRecordFieldsAdapter : ViewGroupAdapter<(string key, string value, IMaybe<ColorCode> colorCode)>
    {
        public GridRecordFieldsAdapter(
            IReadOnlyCollection<(string key, string value, IMaybe<ColorCode> colorCode)> fields, 
            LayoutInflater inflater)
            : base(fields, inflater)
        {
        }

        public override bool AllowRebind { get; } = true;

        public override void Bind(View view, (string key, string value, IMaybe<ColorCode> colorCode) item, int index)
        {
            var (key, value, colorCode) = item;
            using (var spacer = view.FindViewById(Resource.Id.gridRecordCellSpacer))
            {
                // Index 0 is the first cell, so it collapses the spacer, and every later cell
                // shows it as a gap after the previous cell.
                spacer.Visibility = index == 0
                    ? ViewStates.Gone
                    : ViewStates.Visible;

                using (var titleView = view.FindViewById<TextView>(Resource.Id.gridRecordCellTitle))
                {
                    titleView.Text = key;

                    using (var valueView = view.FindViewById<TextView>(Resource.Id.gridRecordCellValue))
                    {
                        valueView.Text = value;

                        using (var colorView = view.FindViewById<PerfectSquareTextView>(Resource.Id.gridRecordCellColorDot))
                        {
                            colorView.Visibility = colorCode.IsSome()
                                ? ViewStates.Visible
                                : ViewStates.Gone;

                            // Falls back to white when colorCode is empty; the dot is Gone in that
                            // case, so the fallback only keeps the tint list defined.
                            var color = colorCode
                                .Select(x => x.ToAndroidColor())
                                .Otherwise(ColorCode.White.ToAndroidColor());

                            // A single empty state set matches every view state, so the dot shows
                            // this one color whether it is pressed, focused or idle.
                            colorView.BackgroundTintList = new global::Android.Content.Res.ColorStateList(
                                new[] {new int[0]},
                                new[] {(int) color});
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the same cell layout for every field, whatever its content or position.
        /// </summary>
        public override int GetResourceId((string key, string value, IMaybe<ColorCode> colorCode) item, int index)
            => Resource.Layout.Item_Control_Grid_Record_Cell;
    }
}
