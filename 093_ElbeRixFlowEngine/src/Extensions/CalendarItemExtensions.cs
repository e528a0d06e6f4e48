/*
 * Builds one CalendarDay for each day of the month containing a given date. Each day's style,
 * blocked state and read-only state come from a CalendarItem's async checks, and the days are
 * returned in date order.
 */
using ElbeRix.Flow.Engine.Runtime.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Extensions
{
	public static class CalendarItemExtensions
	{
		public static async ValueTask<CalendarDay[]> GetMonth(this CalendarItem calendar, DateTime date)
		{
			// Starts at the first of the month whatever the day of date is, so any date within a
			// month gives the same result.
			DateTime currentDate = new DateTime(date.Year, date.Month, 1);
			List<CalendarDay> items = new List<CalendarDay>();
			do
			{
				// The four awaits run one after another for each day, so a 31-day month makes 124
				// sequential calls.
				items.Add(new CalendarDay()
				{
					Day = currentDate,
					Starring = await calendar.GetStarringStyleForDay(currentDate),
					Underline = await calendar.GetUnderlineStyleForDay(currentDate),
					Enabled = !(await calendar.IsBlockedDay(currentDate)),
					IsReadOnly = await calendar.IsReadOnlyDay(currentDate),
				});
				currentDate = currentDate.AddDays(1.0);
			}
			while (currentDate.Month == date.Month);
			return items.ToArray();
		}
	}
	public class CalendarDay
	{
		public DateTime Day
		{
			get;
			set;
		}

		public string Starring
		{
			get;
			set;
		}

		public string Underline
		{
			get;
			set;
		}

		public bool Enabled
		{
			get;
			set;
		}

		public bool IsReadOnly
		{
			get;
			set;
		}
	}
}
