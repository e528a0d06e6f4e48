/*
 * ArrayAdapter for spinners whose dropdown rows are multi-line CheckedTextViews with 16dip text
 * and 20/15 padding, built in code when no recycled view is given.
 */
using System.Collections;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    internal class SpinnerAdapter : ArrayAdapter
    {
        public SpinnerAdapter(Context context, int resource, IList objects)
            : base(context, resource, objects)
        {
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                convertView = new CheckedTextView(this.Context);
            }

            var checkedTextView = (CheckedTextView)convertView;

            // The same styling is applied now and also queued with Post to run later on the view's
            // UI thread; the styled view is then passed to the base adapter, which fills in the
            // item text.
            checkedTextView.Post(() =>
            {
                checkedTextView.SetSingleLine(false);
                checkedTextView.SetTextSize(global::Android.Util.ComplexUnitType.Dip, 16);
                checkedTextView.SetPadding(20, 15, 20, 15);
            });

            checkedTextView.SetSingleLine(false);
            checkedTextView.SetTextSize(global::Android.Util.ComplexUnitType.Dip, 16);
            checkedTextView.SetPadding(20, 15, 20, 15);
            return base.GetDropDownView(position, checkedTextView, parent);
        }
    }
}
