/*
 * Help request states, running from New through retries to resolution, cancellation or removal.
 */
namespace Elberix.Flow.Communication.DC.Administration
{
    public enum SharedHelpRequestStatus
    {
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
