/*
 * Adapts the calendar querist and mutator to the date picker's querist and mutator interfaces,
 * mostly by passing each call straight through.
 */
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar.DatePicker
{
	public class CalendarDatePickerBridge : ICalendarDatePickerQuerist, ICalendarDatePickerMutator
	{
		private readonly ICalendarQuerist _querist;
		private readonly ICalendarMutator _mutator;

		public CalendarDatePickerBridge(ICalendarQuerist querist, ICalendarMutator mutator)
		{
			_querist = querist;
			_mutator = mutator;
		}

		public Day SelectedDay()
		{
			return _querist.SelectedDay();
		}

		public Day MinDay()
		{
			return _querist.MinDay();
		}

		public Day MaxDay()
		{
			return _querist.MaxDay();
		}

		public async Task SetSelectedDay(Day day)
		{
			await _mutator.SetSelectedDay(day);
		}

		/// <summary>
		/// Maps the picker's style request to the querist's colour for that day.
		/// </summary>
		public ValueTask<IMaybe<ColorCode>> StyleCodeForDay(Day day)
		{
			return _querist.ColorForDay(day);
		}

		public ValueTask<bool> IsDayBlocked(Day day)
		{
			return _querist.IsBlockedDay(day);
		}

		public bool HasRowsForDay(Day day)
		{
			return _querist.HasRowsForDay(day);
		}

		/// <summary>
		/// The check includes both ends and compares DateTime values, with MinDay and MaxDay read
		/// again on each call. A day equal to MinDay or MaxDay counts as in range.
		/// </summary>
		public bool IsDayInRange(Day day)
		{
			return day.ToDateTime() >= _querist.MinDay().ToDateTime() &&
				day.ToDateTime() <= _querist.MaxDay().ToDateTime();
		}

		public ValueTask<IMaybe<ColorCode>> AsteriskStyleForDay(Day day)
		{
			return _querist.AsteriskStyleForDay(day);
		}
	}
}
