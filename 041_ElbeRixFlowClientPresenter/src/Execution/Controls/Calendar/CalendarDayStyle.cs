/*
 * Immutable description of how one calendar day is drawn: an optional asterisk colour, an optional
 * underline colour and a flag that marks the day as blocked.
 */
using ElbeRix.Flow.Client.Presenter.Values;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar
{
	public class CalendarDayStyle
	{
		public CalendarDayStyle(IMaybe<ColorCode> asteriskColor, IMaybe<ColorCode> underlineColor, bool isDayBlocked)
		{
			IsDayBlocked = isDayBlocked;
			AsteriskColor = asteriskColor;
			UnderlineColor = underlineColor;
		}

		public IMaybe<ColorCode> AsteriskColor { get; }

		public IMaybe<ColorCode> UnderlineColor { get; }

		public bool IsDayBlocked { get; }
	}
}
