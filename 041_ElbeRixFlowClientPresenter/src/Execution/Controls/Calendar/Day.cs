/*
 * Date-only value type with field-by-field equality and conversion to and from DateTime.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar
{
	public readonly struct Day
	{
		private readonly int _year;
		private readonly int _month;
		private readonly int _dayOfMonth;

		/// <summary>
		/// No validation happens here; an impossible date such as month 13 only fails in
		/// ToDateTime, where the DateTime constructor throws ArgumentOutOfRangeException.
		/// </summary>
		public Day(int year, int month, int dayOfMonth)
		{
			_year = year;
			_month = month;
			_dayOfMonth = dayOfMonth;
		}

		public int Year => _year;

		public int Month => _month;

		public int DayOfMonth => _dayOfMonth;

		public DateTime ToDateTime()
		{
			return new DateTime(_year, _month, _dayOfMonth);
		}

		/// <summary>
		/// Drops the time of day.
		/// </summary>
		public static Day FromDateTime(DateTime dt)
		{
			return new Day(dt.Year, dt.Month, dt.Day);
		}

		public override bool Equals(object obj)
		{
			if (obj is Day other)
			{
				return other._year == _year &&
					other._month == _month &&
					other._dayOfMonth == _dayOfMonth;
			}

			return false;
		}

		public override int GetHashCode()
		{
			// XORs the three field hashes, so days that are equal also have equal hashes.
			return _year.GetHashCode() ^ _month.GetHashCode() ^ _dayOfMonth.GetHashCode();
		}
	}
}
