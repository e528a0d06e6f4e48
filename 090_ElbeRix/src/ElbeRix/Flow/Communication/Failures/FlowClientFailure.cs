/*
 * Client-side failure with a reason and optional detail text.
 */
namespace ElbeRix.Flow.Communication.Failures
{
	public class FlowClientFailure : FlowFailure
	{
		public FlowClientFailureReason Reason { get; set; }

		public string DetailText { get; set; }
	}
}
