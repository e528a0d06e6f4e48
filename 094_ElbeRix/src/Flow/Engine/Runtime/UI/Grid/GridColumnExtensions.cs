/*
 * Type test and cast for grid columns; AsValueList throws InvalidCastException where IsValueList
 * is false.
 */
namespace ElbeRix.Flow.Engine.Runtime.UI.Grid
{
	public static class GridColumnExtensions
	{
		public static bool IsValueList(this GridColumn column)
		{
			return column is ValueListColumn;
		}
		
		public static ValueListColumn AsValueList(this GridColumn column)
		{
			return (ValueListColumn)column;
		}
	}
}
