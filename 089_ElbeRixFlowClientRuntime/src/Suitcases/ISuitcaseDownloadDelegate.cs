/*
 * Suitcase download callbacks: a start with the total count, progress by item index, then a finish
 * with the sync time, a failure, or a cancellation with an optional previous date.
 */
using System;
using ElbeRix.Flow.Communication.Failures;

namespace ElbeRix.Flow.Client.Runtime.Suitcases
{
    public interface ISuitcaseDownloadDelegate
    {
        void DownloadStarted(int totalCount);
        void DownloadPartiallyCompleted(int index);
        void DownloadFinished(DateTime lastSync);
        void DownloadFailed(FlowFailure message);
        void DownloadCancelled(DateTime? previousDate);
    }
}
