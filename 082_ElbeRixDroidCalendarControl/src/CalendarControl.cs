/*
 * A month-by-month pager calendar: it builds a CalendarPagerAdapter with one page per month from
 * MinDate to MaxDate, keeps the selected date, and raises day-changed and month-changed callbacks.
 * SetRange and the first attach rebuild the pager adapter and jump to the selected day's month,
 * while SetAdapter passes a content adapter to the pager adapter and to month pages already
 * created. Page events come through a PageChangeListener added on attach and removed on detach.
 * OnPageSelected refreshes each page's highlighted day, and OnPageScrollStateChanged reports month
 * changes. _currentPageIndex holds the last reported page, so a jump made by ScrollToSelectedDay
 * raises no extra month event.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;
using ElbeRix.Droid.CalendarControl.Logic;
using System;
using System.Linq;
using static Android.Views.View;

namespace ElbeRix.Droid.CalendarControl
{
    public class CalendarControl : ViewPager, IDaySelection
    {
        CalendarPagerAdapter _pagerAdapter;
        bool _pagedChanged;
        int _currentPageIndex;

        /// <summary>
        /// Defaults to the current date and time, so the first layout opens on this month.
        /// </summary>
        Maybe<DateTime> _selectedDate = new Maybe<DateTime>(DateTime.Now);
        public DateTime MinDate => _minDate;
        public DateTime MaxDate => _maxDate;

        /// <summary>
        /// The default range is one year on either side of construction time; SetRange replaces it.
        /// </summary>
        DateTime _minDate = DateTime.Now.AddDays(-365);
        DateTime _maxDate = DateTime.Now.AddDays(365);

        /// <summary>
        /// An empty Maybe means no listener is set; the setters turn a null delegate into an empty
        /// Maybe.
        /// </summary>
        Maybe<Action<CalendarControl>> _selectedDayChangedAction = new Maybe<Action<CalendarControl>>();
        Maybe<Action<MonthChangedEventsArgs>> _monthChangedAction = new Maybe<Action<MonthChangedEventsArgs>>();

        ICalendarControlAdapter _innerAdapter = null;

        readonly PageChangeListener _pageChangeListener;

        public CalendarControl(Context context, IAttributeSet attrs) : base(context, attrs) => _pageChangeListener = new PageChangeListener(this);

        public CalendarControl(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) => _pageChangeListener = new PageChangeListener(this);

        /// <summary>
        /// Each child is measured with the pager's own specs; when the height is not exact, the
        /// pager takes the measured height of the last child in the loop, so its height follows the
        /// month page.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            View firstChild = null;

            for (int i = 0; i < ChildCount; i++)
            {
                firstChild = GetChildAt(i);
                firstChild?.Measure(widthMeasureSpec, heightMeasureSpec);
            }

            SetMeasuredDimension(MeasuredWidth, MeasureHeight(heightMeasureSpec, firstChild));
        }

        int MeasureHeight(int measureSpec, View view)
        {
            var specMode = MeasureSpec.GetMode(measureSpec);
            var specSize = MeasureSpec.GetSize(measureSpec);

            // An Exactly spec always wins; otherwise the view's measured height is used, and the
            // fallback applies only when there is no view.
            return specMode == MeasureSpecMode.Exactly ? specSize : view?.MeasuredHeight ?? Math.Min(0, specSize);
        }

        /// <summary>
        /// Before any pager adapter exists this builds one; after that it only swaps the content
        /// adapter, which new pages pick up when created, so the loop hands it to each existing
        /// MonthControl as well.
        /// </summary>
        public void SetAdapter(ICalendarControlAdapter adapter)
        {
            _innerAdapter = adapter;

            try
            {
                if (_pagerAdapter == null)
                {
                    UpdateWithNewDates();
                }
                else
                {
                    _pagerAdapter.CalendarControlAdapter = adapter;
                }

                for (int i = 0; i < ChildCount; i++)
                    (GetChildAt(i) as MonthControl)?.SetAdapter(adapter);
            }
            catch (Exception) { }
        }

        public void SetOnDayChangedListener(Action<CalendarControl> action) => _selectedDayChangedAction = (action == null)
                    ? new Maybe<Action<CalendarControl>>()
                    : new Maybe<Action<CalendarControl>>(action);

        public void SetOnMonthChangedListener(Action<MonthChangedEventsArgs> action) => _monthChangedAction = (action == null)
                    ? new Maybe<Action<MonthChangedEventsArgs>>()
                    : new Maybe<Action<MonthChangedEventsArgs>>(action);

        public void SetRange(DateTime minDate, DateTime maxDate)
        {
            // Equal dates pass this check; a valid range rebuilds every page.
            if (minDate > maxDate)
                throw new ArgumentException($"Min date cannot be greater than max date.");

            _minDate = minDate;
            _maxDate = maxDate;

            UpdateWithNewDates();
        }

        /// <summary>
        /// Replacing the whole adapter discards the existing pages; the jump to the selected month
        /// is not animated, so the new range opens directly on it.
        /// </summary>
        void UpdateWithNewDates()
        {
            Adapter = _pagerAdapter = new CalendarPagerAdapter(MinDate, MaxDate, this, Context, _innerAdapter, ScrollToDay);
            ScrollToSelectedDay(false);
        }


        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // Builds the pager on first attach if neither SetAdapter nor SetRange has done so;
            // _innerAdapter may still be null then.
            if (_pagerAdapter == null) UpdateWithNewDates();

            // Added on attach and removed on detach, so a view that is attached again holds only
            // one registration.
            AddOnPageChangeListener(_pageChangeListener);
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            RemoveOnPageChangeListener(_pageChangeListener);
        }

        public void OnPageScrollStateChanged(int state)
        {
            // Reports only when the scroll has settled or a page was selected, and the shown page
            // differs from the last reported one. For example, a swipe from page 3 to 4 fires once
            // with page 4's year and month, then _currentPageIndex becomes 4, so later idle states
            // stay silent.
            if ((state == ScrollStateIdle || _pagedChanged) && _currentPageIndex != CurrentItem)
            {
                _monthChangedAction.IfSome(action => action(new MonthChangedEventsArgs(this, GetCurrentShowingYear(CurrentItem), GetCurrentShowingMonth(CurrentItem))));
                _pagedChanged = false;
                _currentPageIndex = CurrentItem;
            }
        }

        void ForEachMonthControl(Action<MonthControl> action)
        {
            for (int i = 0; i < ChildCount; i++)
            {
                if (GetChildAt(i) is MonthControl child)
                {
                    action(child);
                }
            }
        }

        public void OnPageSelected(int position)
        {
            // Pages whose month holds the selected date show its day of month; every other live
            // page gets an empty selection.
            ForEachMonthControl(monthControl =>
            {
                monthControl.SelectedDay = SelectedDay
                    .Where(d => monthControl.Month.Contains(d))
                    .Select(d => d.Day);
            });

            // Lets the next scroll-state call report the month even before the scroll is idle.
            _pagedChanged = true;
        }

        /// <summary>
        /// The listener fires on every call, even for the date already selected, and only then does
        /// the pager move to that date's month.
        /// </summary>
        public void SetSelectedDay(DateTime day, bool animated = true)
        {
            _selectedDate = new Maybe<DateTime>(day);
            _selectedDayChangedAction.IfSome(action => action(this));
            ScrollToSelectedDay(animated);
        }

        public Maybe<DateTime> SelectedDay { get => _selectedDate; private set { _selectedDate = value; ScrollToSelectedDay(true); } }

        /// <summary>
        /// Does nothing before the pager adapter exists or when the date is outside the range.
        /// </summary>
        void ScrollToSelectedDay(bool smooth)
        {
            if (_pagerAdapter == null)
                return;

            SelectedDay.IfSome(date =>
            {
                _pagerAdapter.PositionForDate(date).IfSome(pos =>
                {
                    if (pos != CurrentItem)
                    {
                        SetCurrentItem(pos, smooth);
                        // Recording the position keeps OnPageScrollStateChanged from reporting
                        // this jump as a month change.
                        _currentPageIndex = pos;
                    }
                });
            });
        }

        /// <summary>
        /// Both need the pager adapter to exist and a valid page index.
        /// </summary>
        public int GetCurrentShowingYear(int position) => _pagerAdapter.YearForPosition(position);
        public int GetCurrentShowingMonth(int position) => _pagerAdapter.MonthForPosition(position);

        /// <summary>
        /// The pager adapter calls this for days that are not enabled: it only turns to the date's
        /// month and leaves the selection and _currentPageIndex alone, so the month-changed
        /// callback still fires when the scroll settles.
        /// </summary>
        void ScrollToDay(DateTime date, bool smooth)
        {
            if (_pagerAdapter == null)
                return;

            _pagerAdapter.PositionForDate(date).IfSome(pos =>
            {
                if (pos != CurrentItem)
                {
                    SetCurrentItem(pos, smooth);
                }
            });
        }
    }
}
