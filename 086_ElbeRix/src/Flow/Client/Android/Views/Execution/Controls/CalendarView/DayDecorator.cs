/*
 * Colours each day cell of the calendar picker: day-number text, selected badge, underline and
 * star. It uses functions and optional start/end bounds supplied when it is built. A day is
 * blocked when blockedFunction says so or it lies outside the bounds. A day counts as read-only
 * only when it is not blocked. SetCurrentMonth must be called with the shown month, because
 * underline and star turn white for cells of any other month.
 */
namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls.CalendarView
{
    using System;
    using global::Android.Graphics;
    using global::Android.Graphics.Drawables;
    using global::Android.Views;
    using global::Android.Widget;
    using ElbeRix.Flow.Client.Android.Views.Helpers;
    using Square.TimesSquare;
    using Color = global::Android.Graphics.Color;

	public class DayDecorator : CalendarCellDecorator
	{
		private Func<DateTime, string> underliningFunction;
		private Func<DateTime, string> starringFunction;
		private Func<DateTime, bool> blockedFunction;
		private Func<DateTime, bool> readonlyFunction;
		private DateTime? startDate;
		private DateTime? endDate;
		private DateTime currentMonth;
		/// <summary>
		/// Badge tint used for a selected read-only day.
		/// </summary>
		private readonly Color readOnlyColor = new Color(255, 81, 81, 255);

		public DayDecorator(
			Func<DateTime, string> underliningFunction,
			Func<DateTime, string> starringFunction,
			Func<DateTime, bool> blockedFunction,
			DateTime? startDate,
			DateTime? endDate,
			Func<DateTime, bool> readonlyFunction)
		{
			this.underliningFunction = underliningFunction;
			this.starringFunction = starringFunction;
			this.blockedFunction = blockedFunction;
			this.startDate = startDate;
			this.endDate = endDate;
			this.readonlyFunction = readonlyFunction;
		}

		public override void Decorate(CalendarCellView cellView, DateTime date)
		{
			// The label is "date_cell_" plus the date in the current culture's short date format.
			cellView.ContentDescription = "date_cell_" + date.ToString("d");
			this.SetTextColor(cellView, date);
			this.SetBackgroundColor(cellView, date);
			this.SetUnderlining(cellView, date);
			this.SetStarring(cellView, date);
		}

		public void SetCurrentMonth(DateTime date)
		{
			this.currentMonth = date;
		}

		private void SetTextColor(CalendarCellView cellView, DateTime date)
		{
			// Text colour priority: selected or unselectable cells white, then blocked light gray,
			// then today accent, otherwise black.
			if (cellView.Selected || !cellView.Selectable)
			{
                cellView.DayOfMonthTextView.SetTextColor(Color.White);
			}
			else
			{
				if (this.IsDayBlocked(date))
				{
                    cellView.DayOfMonthTextView.SetTextColor(Color.LightGray);
				}
				else
				{
					if (cellView.Today)
					{
                        cellView.DayOfMonthTextView.SetTextColor(cellView.Resources.GetColor(Resource.Color.accent));
					}
					else
					{
                        cellView.DayOfMonthTextView.SetTextColor(Color.Black);
					}
				}
			}
		}

		private void SetBackgroundColor(CalendarCellView cellView, DateTime date)
		{
            cellView.SetBackgroundColor(Color.White);

			// The badge stays white like the cell background unless the cell is selected. Then
			// read-only wins over today (accent), and any other selected day is gray.
			Color badgeBackgroundColor = Color.White;
			if (cellView.Selected)
			{
				if (this.IsDayReadOnly(date))
				{
					badgeBackgroundColor = this.readOnlyColor;
				}
				else if (cellView.Today)
				{
                    badgeBackgroundColor = cellView.Resources.GetColor(Resource.Color.accent);
				}
				else
				{
					badgeBackgroundColor = Color.Gray;
				}
			}

			Drawable badgeDrawable = cellView.FindViewById<View>(Resource.Id.back_progress).Background;
			// SrcIn keeps the drawable's shape and paints it entirely in the chosen colour.
			badgeDrawable.SetColorFilter(badgeBackgroundColor, PorterDuff.Mode.SrcIn);
		}

		private void SetUnderlining(CalendarCellView cellView, DateTime date)
		{
			string underlineColorString = this.underliningFunction(date);
			Color underlineColor;

            // The month check compares Month only, not Year. When it differs, TryGetColorFromStyle
            // is skipped and white is used. Otherwise the parsed style colour is used, turned
            // white when the cell is selected.
            if (date.Month != currentMonth.Month || (StyleHelper.TryGetColorFromStyle(underlineColorString, cellView, out underlineColor) && cellView.Selected))
			{
				underlineColor = Color.White;
			}

            View underlineView = cellView.FindViewById<View>(Resource.Id.back_underline);
            // The underline drawable is assigned anew on each Decorate before it is tinted.
            underlineView.Background = cellView.Resources.GetDrawable(Resource.Drawable.UnderlineArrow);
			underlineView.Background.SetColorFilter(underlineColor, PorterDuff.Mode.SrcIn);
		}

		private void SetStarring(CalendarCellView cellView, DateTime date)
		{
			string starColorString = this.starringFunction(date);
			var ok = Color.DarkGray;

            // Same rule as the underline: white for other months or for a selected cell with a
            // parsed colour, else the colour parsed from starColorString.
            if (date.Month != currentMonth.Month || (StyleHelper.TryGetColorFromStyle(starColorString, cellView, out ok) && cellView.Selected))
			{
				ok = Color.White;
			}

            ImageView flag = cellView.FindViewById<ImageView>(Resource.Id.back_star);
			flag.SetColorFilter(ok, PorterDuff.Mode.SrcIn);
		}

		private bool IsDayReadOnly(DateTime date)
		{
			bool isDayReadOnly = this.readonlyFunction(date);
			// The non-short-circuit & calls both functions. A blocked day is never read-only, so
			// the blocked state decides its text colour.
			if (!this.IsDayBlocked(date) & isDayReadOnly)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The bounds are inclusive and compare full DateTime values including time of day. A cell
		/// whose date equals startDate or endDate exactly is not blocked.
		/// </summary>
		private bool IsDayBlocked(DateTime date)
		{
			bool isDayBlocked = this.blockedFunction(date);
			if (this.startDate.HasValue)
			{
				isDayBlocked = isDayBlocked || date < this.startDate.Value;
			}

			if (this.endDate.HasValue)
			{
				isDayBlocked = isDayBlocked || date > this.endDate.Value;
			}

			return isDayBlocked;
		}
	}
}
