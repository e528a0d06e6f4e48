/*
 * Plain pair of a year and a month, with no validation of either.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.Calendar
{
	public struct YearMonth
	{
		public YearMonth(int year, int month)
		{
			Year = year;
			Month = month;
		}

		public int Year { get; }

		public int Month { get; }
	}
}
