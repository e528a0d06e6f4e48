/*
 * Reasons for a failure on the client side; TimeOut is the only member.
 */
namespace ElbeRix.Flow.Communication.Failures {
	public enum FlowClientFailureReason {
		TimeOut
	}
}
