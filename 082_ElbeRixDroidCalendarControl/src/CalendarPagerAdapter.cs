/*
 * Turns the MinDate–MaxDate range into a list of CalendarMonth values, one pager page each, and
 * creates a MonthControl for a page on demand. CalendarControl uses it to map dates to page
 * positions and positions to year and month. Day selections made on month pages come back through
 * the IMonthControlDaySelectionListener methods: enabled days go to the IDaySelection, and others
 * only scroll the pager to that date's month.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using AndroidX.ViewPager.Widget;
using ElbeRix.Droid.CalendarControl.Logic;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using static Android.Views.View;

namespace ElbeRix.Droid.CalendarControl
{
    class CalendarPagerAdapter : PagerAdapter, IMonthControlDaySelectionListener
    {
        readonly Context _context;
        readonly Action<DateTime, bool> _scrollToDayAction;
        readonly IReadOnlyList<CalendarMonth> _months;
        readonly IDaySelection _daySelection;

        public CalendarPagerAdapter(DateTime minDate, DateTime maxDate, IDaySelection daySelection,
           Context context, ICalendarControlAdapter calendarControlAdapter, Action<DateTime, bool> scrollToDayAction)
        {
            MinDate = minDate;
            MaxDate = maxDate;

            // Weeks in each month start on the current culture's first day of the week.
            _months = CalendarMonth.Range(minDate, maxDate, CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek).ToList();
            _daySelection = daySelection;
            _context = context;
            _scrollToDayAction = scrollToDayAction;

            CalendarControlAdapter = calendarControlAdapter;
        }

        /// <summary>
        /// A linear search that returns an empty Maybe when no month in the range contains the
        /// date.
        /// </summary>
        public Maybe<int> PositionForDate(DateTime dateTime) => _months.FirstIndexWhere(m => m.Contains(dateTime));
        public int YearForPosition(int position) => _months[position].Year;
        public int MonthForPosition(int position) => _months[position].Month;
        public override int Count => _months.Count;

        public DateTime MinDate { get; }
        public DateTime MaxDate { get; }

        public ICalendarControlAdapter CalendarControlAdapter { get; set; }

        /// <summary>
        /// The object that InstantiateItem returns for a page is the MonthControl view itself.
        /// </summary>
        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => view == @object;

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            // The two flags tell the page whether a previous month and a next month exist in the
            // range.
            var monthControl = new MonthControl(_context, null, CalendarControlAdapter, this, _months[position], position, position > 0, position < _months.Count - 1);
            container.JavaCast<ViewPager>().AddView(monthControl);
            // Only the month that holds the selected date gets its day of month; every other page
            // starts with an empty selection.
            monthControl.SelectedDay = _daySelection.SelectedDay.Where(d => monthControl.Month.Contains(d)).Select(d => d.Day);
            return monthControl;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => container.RemoveView((View)@object);

        public void OnSelectedDayChanged(MonthControl control)
        {
            // Turns the page's day of month back into a full date before it updates the shared
            // selection.
            control.SelectedDay.IfSome(dayOfMonth => _daySelection.SetSelectedDay(control.Month.GetDateTime(dayOfMonth)));
        }

        public void OnSelectedDayChanged(DateTime date, bool enabled)
        {
            if (enabled)
            {
                _daySelection.SetSelectedDay(date);
            }
            else
            {
                // A day that is not enabled is not selected; the pager only turns to its month,
                // with animation.
                _scrollToDayAction(date, true);
            }
        }
    }
}
