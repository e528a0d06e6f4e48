/*
 * Provides a System.TimeZoneInfo whose ConvertTime returns the input time unchanged for any
 * destination.
 */
namespace System
{
	public class TimeZoneInfo
	{
		public static DateTime ConvertTime(DateTime input, TimeZoneInfo dest)
		{
			return input;
		}

		public static TimeZoneInfo Local
		{
			// Each read creates a new instance, and nothing about it affects conversion.
			get { return new TimeZoneInfo(); }
		}
	}
}
