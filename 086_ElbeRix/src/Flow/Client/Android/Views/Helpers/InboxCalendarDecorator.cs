/*
 * Styles each TimesSquare calendar cell as it is drawn. Decorate runs three steps for every cell:
 * it picks the day-number text colour, tints the day-cell background drawable, and shows a marker
 * on days that a caller-supplied predicate flags. All three steps read the cell's Selected,
 * Selectable and Today state, so the result depends on the picker having set those first.
 */
using Android.Graphics;
using Android.Views;
using ElbeRix.Flow.Client.Android.Helpers;
using Square.TimesSquare;
using System;
using ElbeRix.Flow.Client.Core.ViewModels.Home;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Views;
using Android.Widget;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    public class InboxCalendarDecorator : CalendarCellDecorator
    {
        /// <summary>
        /// This predicate is called once per decorated cell with that cell's date. It is never
        /// checked for null, so it must be supplied.
        /// </summary>
        Func<DateTime, bool> markFunction;

        public InboxCalendarDecorator(Func<DateTime, bool> markFunction)
        {
            this.markFunction = markFunction;
        }

        public override void Decorate(CalendarCellView cellView, System.DateTime date)
        {
            this.SetTextColor(cellView, date);

            this.SetBackgroundColor(cellView, date);

            this.SetMarkedDay(cellView, date);
        }

        private void SetTextColor(CalendarCellView cellView, DateTime date)
        {
            // The branches are checked in priority order. A selected cell or one outside the
            // selectable range gets white text even when it is today. Only an unselected,
            // selectable today gets the primary colour, and every other cell is black.
            if(cellView.Selected || !cellView.Selectable)
            {
                cellView.DayOfMonthTextView.SetTextColor(Color.White);
            }
            else if(cellView.Today)
            {
                cellView.DayOfMonthTextView.SetTextColor(cellView.Resources.GetColor(Resource.Color.primaryColor));
            }
            else
            {
                cellView.DayOfMonthTextView.SetTextColor(Color.Black);
            }
        }

        private void SetMarkedDay(CalendarCellView cellView, DateTime date)
        {
            var markerView = cellView.FindViewById<View>(Resource.Id.markerImage);

            // The marker appears only when the predicate is true and the cell is selectable, so a
            // flagged date outside the range stays hidden. Invisible keeps the marker's space,
            // unlike Gone.
            if(markFunction(date) && cellView.Selectable)
            {
                markerView.Visibility = ViewStates.Visible;
            }
            else
            {
                markerView.Visibility = ViewStates.Invisible;
            }
        }

        private void SetBackgroundColor(CalendarCellView cellView, DateTime date)
        {
            // The cell itself is reset to white, and a tint is chosen for the inner day drawable.
            // It stays white when the cell is unselected, becomes grey when the cell is selected,
            // and becomes the primary colour when the selected cell is also today.
            cellView.SetBackgroundColor(Color.White);
            Color color = Color.White;

            if(cellView.Selected)
            {
                if(cellView.Today)
                {
                    color = cellView.Resources.GetColor(Resource.Color.primaryColor);
                }
                else
                {
                    color = Color.Gray;
                }
            }

            var drawable = cellView.FindViewById<View>(Resource.Id.dayCell).Background;
            // SrcIn replaces the drawable's colour while keeping its alpha, so the shape stays the
            // same and only its fill changes.
            drawable.SetColorFilter(color, PorterDuff.Mode.SrcIn);
        }
    }
}
