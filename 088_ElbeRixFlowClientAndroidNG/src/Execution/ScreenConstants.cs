/*
 * Minimum widths in dp for choosing the medium and large layouts, exposed read-only over private
 * constants.
 */
namespace ElbeRix.Flow.Client.Android.NG.Execution;

public static class ScreenConstants
{
	#region Members
	
	private const int Large = 1399;
	
	private const int Medium = 799;
	
	#endregion
	
	#region Shared Members

	public static int MinimumWidthDpForLargeLayout => Large;

	public static int MinimumWidthDpForMediumLayout => Medium;
	
	#endregion
}
