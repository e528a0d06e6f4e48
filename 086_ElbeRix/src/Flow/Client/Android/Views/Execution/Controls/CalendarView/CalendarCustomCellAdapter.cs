/*
 * Swaps the calendar's default day cell for a custom inflated layout. It also points the cell's
 * day-number text view at that layout's label, so the decorator's colouring reaches it.
 */
namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.CalendarView
{
    using global::Android.Graphics;
    using global::Android.Views;
    using global::Android.Widget;
    using Square.TimesSquare;

    public class CalendarCustomCellAdapter : DefaultDayViewAdapter
    {
        public override void MakeCellView(CalendarCellView parent)
        {
            // The layout is inflated without a root, so it gets no parent here and is attached by
            // hand on the next line.
            View view = LayoutInflater.FromContext(parent.Context).Inflate(Resource.Layout.CalendarCellCustomLayout, null);
            parent.AddView(view);
            // The cell's day label must be replaced with the custom layout's text view, because
            // DayDecorator colours DayOfMonthTextView.
            parent.DayOfMonthTextView = view.FindViewById<TextView>(Resource.Id.dayOfMonthTextViewCalendarCell);
            parent.DayOfMonthTextView.Typeface = Typeface.Default;
            parent.DayOfMonthTextView.TextSize = 12;
        }
    }
}
