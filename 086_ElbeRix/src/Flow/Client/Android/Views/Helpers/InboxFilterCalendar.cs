/*
 * Shows a TimesSquare calendar picker for one month at a time, bound to
 * InboxFilterCalendarViewModel. On attach it installs a custom cell adapter and the inbox
 * decorator, initialises the picker to the view model's CurrentMonth, selects SelectedDate, and
 * subscribes to events in both directions. User selections are written back to SelectedDate, while
 * CurrentMonth changes re-initialise the range and highlights. The typed ViewModel must be set
 * before attach, because attach reads it without a check; detach removes both handlers.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.Droid.Views;
using ElbeRix.Flow.Client.Core.ViewModels.Home;
using Square.TimesSquare;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Android.Views.Helpers
{
    public class InboxFilterCalendar : CalendarPickerView, Cirrious.MvvmCross.Views.IMvxView<InboxFilterCalendarViewModel>, IMvxDataConsumer
    {
        public InboxFilterCalendar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public new object DataContext { get; set; }

        public InboxFilterCalendarViewModel ViewModel { get; set; }

        /// <summary>
        /// The explicit IMvxView.ViewModel is stored separately from the typed ViewModel property,
        /// so setting one does not change the other.
        /// </summary>
        Cirrious.MvvmCross.ViewModels.IMvxViewModel Cirrious.MvvmCross.Views.IMvxView.ViewModel { get; set; }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            this.SetCustomDayView(new InboxCalendarCustomCellAdapter());

            // The predicate reads HighlightedDates each time a cell is decorated, so the marker
            // follows whatever the list holds at draw time.
            var inboxDecorator = new InboxCalendarDecorator(
                (d) =>
                {
                    return ViewModel.HighlightedDates.Contains(d);
                }
            );

            this.Decorators = new List<ICalendarCellDecorator>()
            {
                inboxDecorator
            };

            // ChangeMonth runs first so that the picker's range is initialised before SelectDate
            // selects a day within it.
            ChangeMonth(ViewModel.CurrentMonth);
            this.SelectDate(ViewModel.SelectedDate);

            // Handlers are added on every attach and removed again on detach.
            this.DateSelected += InboxFilterCalendar_DateSelected;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        protected override void OnDetachedFromWindow()
        {
            this.DateSelected -= InboxFilterCalendar_DateSelected;
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            }

            base.OnDetachedFromWindow();
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only CurrentMonth triggers a redraw here. Changes to other properties, including
            // HighlightedDates, are ignored until the month is set again.
            if (ViewModel != null && e.PropertyName == nameof(ViewModel.CurrentMonth))
            {
                ChangeMonth(ViewModel.CurrentMonth);
            }
        }

        private void InboxFilterCalendar_DateSelected(object sender, CalendarPickerView.DateSelectedEventArgs e)
        {
            ViewModel.SelectedDate = e.Date;
        }

        /// <summary>
        /// Limits the picker to one month and re-applies highlights. minDate is the given value
        /// as-is, and maxDate is the day after the month's last day, so the range is half-open. For
        /// a 30-day month starting on day 1, the range runs from day 1 up to, but not including,
        /// day 1 of the next month. If minDate is given on a later day, the earlier days fall
        /// outside the range.
        /// </summary>
        private void ChangeMonth(DateTime currentMonth)
        {
            DateTime minDate = currentMonth;
            int daysInMonth = DateTime.DaysInMonth(currentMonth.Year, currentMonth.Month);
            DateTime maxDate = new DateTime(currentMonth.Year, currentMonth.Month, daysInMonth).AddDays(1);

            this.Init(minDate, maxDate, Java.Util.Locale.Default);
            // Init then clears the old highlights, and only the view model's dates that fall
            // inside [minDate, maxDate) are highlighted again.
            this.ClearHighlightedDates();

            var highlightedDayes = ViewModel.HighlightedDates.Where(d => d >= minDate && d < maxDate);
            this.HighlightDates(highlightedDayes);
        }
    }
}
