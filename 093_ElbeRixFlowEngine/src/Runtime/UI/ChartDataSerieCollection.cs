/*
 * Groups chart points as key/value string pairs under a legend that starts out empty.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Engine.Runtime.UI
{
	public class ChartDataSerieCollection
	{
		public List<ChartDataSerieDataItem> Serie { get; } = new List<ChartDataSerieDataItem>();

		public string Legend { get; private set; } = string.Empty;

		/// <summary>
		/// Ignores null, blank or unchanged legends, so an earlier legend is not wiped by a later
		/// empty one.
		/// </summary>
		public void SetLegend(string legend)
		{
			if (!string.IsNullOrWhiteSpace(legend) && !Legend.Equals(legend))
				Legend = legend;
		}
	}

	public class ChartDataSerieDataItem
	{
		public ChartDataSerieDataItem(string key, string value)
		{
			Key = key;
			Value = value;
		}

		public string Key { get; }

		public string Value { get; }
	}
}
