/*
 * Help request states, from New through retries to resolution, cancellation or removal.
 */
namespace ElbeRix.Flow.Communication.DC.Administration {
	public enum SharedHelpRequestStatus {
		New,
		InProgress,
		SentBack,
		Retried,
		RetriedWithErrors,
		Resolved,
		CancelledByAdministrator,
		CancelledByUser,
		RemovedSessionClosed
	}
}
