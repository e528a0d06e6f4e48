/*
 * A single month is shown as a grid of text cells, with a header row of day initials, a
 * week-number column and seven day cells per week. Cells are reached by row and column through the
 * For* helpers, which map onto the grid's flat child list. The adapter decides which dates are
 * enabled, highlighted, underlined or starred. The listener is told about clicks on days in
 * adjacent months, on the previous/next buttons, and on newly selected days in this month.
 * Selection is kept as a day-of-month in _selectedDay, and the cell text colour follows it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.Runtime;
using Android.Text;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;
using ElbeRix.Droid.CalendarControl.Logic;

namespace ElbeRix.Droid.CalendarControl
{
	public class MonthControl : FrameLayout, View.IOnClickListener
	{
		private readonly GridLayout _grid;
		/// <summary>
		/// Holds a day number of Month, not a date, so it only has meaning for this month's cells.
		/// </summary>
		private Maybe<int> _selectedDay = new Maybe<int>();
		private ICalendarControlAdapter _adapter;
		private readonly IMonthControlDaySelectionListener _listener;

		public CalendarMonth Month { get; }
		private readonly bool _hasPreviousMonth;
		private readonly bool _hasNextMonth;
		public Maybe<int> SelectedDay
		{
			get => _selectedDay;
			set
			{
				// Clearing the selection needs an empty Maybe, not null.
				if (value == null) throw new ArgumentNullException(nameof(value));
				var previousSelectedDay = _selectedDay;
				_selectedDay = value;

				// Unset previous day if it was set
				previousSelectedDay.IfSome(previousDay => ForDayCell(previousDay, view => TextIndicatorColor(view, false)));

				// Set new day if it was set
				_selectedDay.IfSome(newDay => ForDayCell(newDay, view => TextIndicatorColor(view, true)));
			}
		}

		/// <summary>
		/// White text for the selected day and a translucent black for every other day; the
		/// selected cell's background comes from the drawable, which reads the state through
		/// GetDayInfo.
		/// </summary>
		private void TextIndicatorColor(TextView view, bool selected)
		{
			view.SetTextColor(selected ? Color.White : Color.Argb(200, 0, 0 ,0));
			view.Invalidate();
		}

		private IEnumerable<string> GetAbbreviatedDayNames(CalendarMonth month)
		{
			// Takes the first letter of each full day name from the first week, so the order
			// follows the week's first day; Monday-first gives M, T, W, T, F, S, S.
			return month.Weeks.First().Dates.Select(d => d.ToString("dddd")[..1].ToUpper());
		}

		private CalendarMonth CreateInitialMonth()
		{
			var now = DateTime.Now;
			return new CalendarMonth(now.Year, now.Month, CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek);
		}

		private Maybe<int> ToDayOfMonth(int row, int column)
		{
			// Padding days from the neighbouring months give an empty result, so they can never be
			// selected or looked up by day of month.
			return new Maybe<DateTime>(Month.Weeks[row].GetDay(column))
				.Where(d => d.Month == Month.Month)
				.Select(d => d.Day);
		}

		private Maybe<DateTime> ToDate(int row, int column)
		{
			return ToDayOfMonth(row, column).Select(dayOfMonth => new DateTime(Month.Year, Month.Month, dayOfMonth));
		}

		private bool IsSelectedDay(int dayOfMonth)
		{
			return SelectedDay.Match(day => day == dayOfMonth, () => false);
		}

		private bool IsSelectedDay(int row, int column)
		{
			return ToDayOfMonth(row, column).Match(IsSelectedDay, () => false);
		}

		/// <summary>
		/// Gives each day cell its background, ripple and asterisk.
		/// </summary>
		private void SetupCells()
		{
			ForAllRows(row =>
				ForAllDayCells(row, (view, day) => SetupCell(view, row, day))
			);
		}

		private void SetupCell(TextView view, int row, int column)
		{
			var pressedColor = Color.ParseColor("#cfd8dc");
			// The indicators drawable gets a closure rather than a DayInfo, so selection,
			// highlight, underline and today state are worked out again each time it draws.
			var background = RippleWithDrawable((int) pressedColor, new TextViewIndicatorsDrawable(() => GetDayInfo(row, column), Context), GetRoundShape(view.Context, pressedColor));
			ViewCompat.SetBackground(view, background);

			UpdateAsterisk(view, row, column);
		}

		/// <summary>
		/// Appends a coloured "*" span to the current text, so the text must be reset to the plain
		/// day number first, as UpdateCells does before SetAdapter calls this, or the stars would
		/// pile up.
		/// </summary>
		private void UpdateAsterisk(TextView view, int row, int column)
		{
			GetDayInfo(row, column).Asterisk.IfSome(color =>
			{
				var cellText = view.Text + "*";
				var asteriskText = new SpannableString(cellText);
				asteriskText.SetSpan(new ForegroundColorSpan(color), view.Text.Length, cellText.Length, SpanTypes.ExclusiveExclusive);
				view.SetText(asteriskText, TextView.BufferType.Spannable);
			});
		}

		private static RippleDrawable RippleWithDrawable(int pressedColor, Drawable drawable, Drawable mask)
		{
			return new RippleDrawable(GetPressedState(pressedColor), drawable, mask);
		}
		private static ColorStateList GetPressedState(int pressedColor)
		{
			// A single empty state set matches every state, so the ripple always uses
			// pressedColor.
			return new ColorStateList(new[] {new int[] { }}, new[] {pressedColor});
		}

		private static Drawable GetRoundShape(Context context, Color pressedColor)
		{
			// All eight radii, an x and y value for each of the four corners, are 3.5 dp; the
			// ripple mask therefore has rounded corners.
			var dp2 = context.DpToPx(3.5f);
			var outerR = new float[] {dp2,dp2,dp2,dp2,dp2,dp2,dp2,dp2};
			var maskDrawable = new ShapeDrawable(new RoundRectShape(outerR, null, null)) {Paint = {Color = pressedColor}};

			return new RippleInsetDrawable(maskDrawable, 0, context);
		}

		private Maybe<Color> GetUnderlineColor(DateTime dateTime)
		{
			// An underline is reported only when the adapter both has one for the date and
			// supports underlines at all.
			return _adapter != null && _adapter.HasUnderline(dateTime, out var color) && _adapter.SupportUnderline()
				? new Maybe<Color>(color)
				: new Maybe<Color>();
		}

		private Maybe<Color> GetAsteriskColor(DateTime dateTime)
		{
			return _adapter != null && _adapter.HasAsterisk(dateTime, out var color)
				? new Maybe<Color>(color)
				: new Maybe<Color>();
		}

		private DayInfo GetDayInfo(int row, int column)
		{
			var maybeDate = ToDate(row, column);
			// Days outside the month have no date and so get no underline or asterisk.
			var maybeUnderlineColor = maybeDate.Select(GetUnderlineColor).Otherwise(new Maybe<Color>());
			var maybeAsteriskColor = maybeDate.Select(GetAsteriskColor).Otherwise(new Maybe<Color>());
			var today = maybeDate.Select(IsToday).Otherwise(false);
			return new DayInfo(GetDayState(row, column), maybeUnderlineColor, maybeAsteriskColor, today);
		}

		private bool IsToday(DateTime date)
		{
			// Compares day, month and year with the current clock on every call, so a view left
			// open past midnight moves its today marker on the next redraw.
			return Month.IsInsideMonth(date) && date.Day == DateTime.Now.Day && date.Year == DateTime.Now.Year && date.Month == DateTime.Now.Month;
		}

		private DayState GetDayState(int row, int column)
		{
			// Selection takes precedence over highlighting, so a selected day with contents is
			// drawn as Selected.
			if (IsSelectedDay(row, column))
			{
				return DayState.Selected;
			}

			if (_adapter != null && ToDate(row, column).Select(_adapter.HasContents).Match(x => x, () => false))
			{
				return DayState.Highlighted;
			}

			return DayState.None;
		}

		private void UpdateDayNames(CalendarMonth calendarMonth)
		{
			GetAbbreviatedDayNames(calendarMonth).ForEach((name, index) =>
			{
				// Column 0 of the header lies above the week-number column, so the seven names
				// fill columns 1 to 7.
				ForHeaderCell(index + 1, v => v.Text = name);
			});
		}

		private void UpdateView(CalendarMonth calendarMonth)
		{
			using var monthView = FindViewById<TextView>(Resource.Id.calendarMonthText);
			monthView.Text = $"{calendarMonth.Name()} {calendarMonth.Year}";

			using var previousView = FindViewById<ImageView>(Resource.Id.previousMonthButton);
			// Gone rather than Invisible, so a missing neighbour gives up its space in the layout.
			previousView.Visibility = _hasPreviousMonth ? ViewStates.Visible : ViewStates.Gone;
			previousView.SetColorFilter(Color.Black, PorterDuff.Mode.SrcAtop);
			// The arrows report the first date of the neighbouring month with false as the flag;
			// the listener decides what to do with it.
			var previousDate = calendarMonth.Previous().First();
			previousView.SetOnClickListener(new ActionClickListener(_ => _listener?.OnSelectedDayChanged(previousDate, false)));

			using var nextView = FindViewById<ImageView>(Resource.Id.nextMonthButton);
			nextView.Visibility = _hasNextMonth ? ViewStates.Visible : ViewStates.Gone;
			nextView.SetColorFilter(Color.Black, PorterDuff.Mode.SrcAtop);
			var nextDate = calendarMonth.Next().First();
			nextView.SetOnClickListener(new ActionClickListener(_ => _listener?.OnSelectedDayChanged(nextDate, false)));

			UpdateCells(calendarMonth);
		}

		private void UpdateCells(CalendarMonth calendarMonth)
		{
			calendarMonth.Weeks.ForEach((week, weekIndex) =>
			{
				ForWeekNumberCell(weekIndex, view =>
				{
					// Row i of the body holds week i of the month, with its ISO 8601 week number
					// in column 0.
					view.Text = week.GetIso8601WeekOfYear().ToString();
				});

				ForAllDayCells(weekIndex, (view, dayOrdinal) => SetupDayView(view, dayOrdinal, week));
			});
		}

		private void SetupDayView(TextView view, int dayOrdinal, CalendarWeek week)
		{
			// Set tag for later
			var date = week.GetDay(dayOrdinal);
			var inMonth = week.IsInsideMonth(dayOrdinal);
			// Stores the full date as ticks, so OnClick can rebuild the exact date, including days
			// from the adjacent months.
			view.Tag = (Java.Lang.Object) date.Ticks;
			view.Text = date.Day.ToString();

			// With underlines, the number is moved to the top with 4 dp of padding, which leaves
			// room below for the underline.
			if (_adapter?.SupportUnderline() == true)
			{
				var padding = Context.DpToPx(4f);
				view.Gravity = GravityFlags.Top | GravityFlags.CenterHorizontal;
				view.SetPadding(0, padding, 0, 0);
			}

			// Dim the days outside its scale
			view.SetTextColor(Color.Argb(200, 0, 0 ,0));
			// A null adapter counts as not enabled, so without an adapter every day is dimmed to
			// alpha 50.
			if (!inMonth || _adapter?.IsEnabled(date) != true)
			{
				view.SetTextColor(view.TextColors.WithAlpha(50));
			}

			view.SetOnClickListener(this);
		}

		private void ForAllRows(Action<int> rowAction)
		{
			Enumerable.Range(0, Month.Weeks.Count).ForEach(rowAction);
		}

		private void ForWeekNumberCell(int row, Action<TextView> action)
		{
			ForBodyCell(row, 0, action);
		}

		private void ForAllDayCells(int row, Action<TextView, int> action)
		{
			Enumerable.Range(0, 7).ForEach(i =>
			{
				ForDayCell(row, i, view => action(view, i));
			});
		}

		private void ForDayCell(int row, int dayOrdinal, Action<TextView> action)
		{
			// Day cells are offset by 1 because of the week of year column
			ForBodyCell(row, dayOrdinal + 1, action);
		}

		/// <summary>
		/// Translates a day of month into its week row and column; a day that the week index places
		/// outside its own week is an internal error and throws.
		/// </summary>
		private void ForDayCell(int dayOfMonth, Action<TextView> action)
		{
			var rowIndex = Month.GetWeekIndex(dayOfMonth);
			var dayIndex = Month.Weeks[rowIndex].GetDayOrdinal(dayOfMonth)
				.Match(i => i, () => throw new Exception("Error in internal calendar logic: the day was not found in the expected week"));

			ForDayCell(rowIndex, dayIndex, action);
		}

		private void ForHeaderCell(int column, Action<TextView> action)
		{
			ForCell(0, column, action);
		}

		private void ForBodyCell(int row, int column, Action<TextView> action)
		{
			// Body cells are offset by 1 because of the header row
			ForCell(row + 1, column, action);
		}

		/// <summary>
		/// The grid has eight columns, so the day cell for week 2, ordinal 3 goes through
		/// ForBodyCell(2, 4) and ForCell(3, 4) to child 3 * 8 + 4 = 28.
		/// </summary>
		private void ForCell(int row, int column, Action<TextView> action)
		{
			// The using disposes only the managed wrapper once the action has run; the Android
			// view stays in the grid.
			using var view = (TextView) _grid.GetChildAt(row * 8 + column);
			action(view);
		}

		public void OnClick(View v)
		{
			// The Tag was set by SetupDayView, so only day cells may have this listener.
			var date = new DateTime((long) v.Tag);

			// If it's in a different month, bubble it up
			if (date.Month != Month.Month)
			{
				// Clicks on padding days go to the parent along with whether the adapter enables
				// that date; the selection here is left as it is.
				_listener?.OnSelectedDayChanged(date, _adapter?.IsEnabled(date) == true);
				return;
			}

			// If it's in this month and it's a new date and the date should be allowed...
			if (!IsSelectedDay(date.Day) && _adapter?.IsEnabled(date) == true)
			{
				// Set the new date and let the parent know it was set
				SelectedDay = new Maybe<int>(date.Day);
				_listener?.OnSelectedDayChanged(this);
			}
		}

		public void SetAdapter(ICalendarControlAdapter adapter)
		{
			// Cells get their full setup again only when moving from no adapter to an adapter;
			// other adapter changes refresh only text, colours and asterisks.
			var initializeCells = _adapter == null && adapter != null;
			_adapter = adapter;

			if (initializeCells)
			{
				UpdateDayNames(Month);
				UpdateView(Month);
				SetupCells();
			}

			// UpdateCells resets the text and colours before the asterisks are added and the
			// selection colour is restored on the next two lines. The selection colour has to come
			// last because UpdateCells sets every day back to the dim colour.
			UpdateCells(Month);

			ForAllRows(row => ForAllDayCells(row, (view, day) => UpdateAsterisk(view, row, day)));
			_selectedDay.IfSome(newDay => ForDayCell(newDay, view => TextIndicatorColor(view, true)));
			Invalidate();
		}

		public MonthControl(Context context, IAttributeSet attrs, ICalendarControlAdapter adapter, IMonthControlDaySelectionListener listener, CalendarMonth calendarMonth, Java.Lang.Object position, bool hasPreviousMonth, bool hasNextMonth) : base(context, attrs)
		{
			// The layout has to be inflated before _grid can be found, and _grid, _adapter and
			// Month have to be set before the updates at the end use them.
			Month = CreateInitialMonth();
			LayoutInflater.From(Context).Inflate(Resource.Layout.Control_Month, this);
			_grid = FindViewById<GridLayout>(Resource.Id.calendarGrid);
			_adapter = adapter;
			_listener = listener;
			Month = calendarMonth;
			// The Tag holds the pager position passed in by the caller.
			Tag = position;
			_hasPreviousMonth = hasPreviousMonth;
			_hasNextMonth = hasNextMonth;
			UpdateDayNames(Month);
			UpdateView(Month);
			SetupCells();
		}
	}
}
