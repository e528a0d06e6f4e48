/*
 * Carries a suitcase id and a completion flag; SuitcaseStatusManager sends it with true after both
 * finished and failed downloads.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Home.Offline
{
    public class SuitcaseProgressUpdateMessage
    {
        public SuitcaseProgressUpdateMessage(Guid suitcaseId, bool isCompleted)
        {
            SuitcaseId = suitcaseId;
            IsCompleted = isCompleted;
        }

        public Guid SuitcaseId { get; }

        public bool IsCompleted { get; }
    }
}
