/*
 * Tracks which suitcases are downloading and which failed with what message, with one lock
 * guarding both collections. Started clears any earlier error and marks the suitcase as
 * downloading. Completed and failed remove that mark, and failed also records the message. Both
 * then publish a progress message on the UI thread to what was registered through Subscribe.
 * Progress reports are ignored.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Client.Presenter.Home.Offline
{
    public class SuitcaseStatusManager : ISuitcaseStatusManager, ISuitcaseStatusReader
    {
        private readonly IUIThreadRunner _uiThreadRunner;
        private readonly object _lock = new object();
        private readonly HashSet<Guid> _downloadingSuitcases = new HashSet<Guid>();
        private readonly Dictionary<Guid, string> _suitcaseErrors = new Dictionary<Guid, string>();
        private readonly SingleReceiver<SuitcaseProgressUpdateMessage> _subscribable = new SingleReceiver<SuitcaseProgressUpdateMessage>();
        
        public SuitcaseStatusManager(IUIThreadRunner uIThreadRunner)
        {
            _uiThreadRunner = uIThreadRunner;
        }

        public IMaybe<string> GetError(Guid suitcaseId)
        {
            lock (_lock)
            {
                return _suitcaseErrors.GetOrNone(suitcaseId);
            }
        }

        public bool IsAnythingDownloading()
        {
            lock (_lock)
            {
                return _downloadingSuitcases.Any();
            }
        }

        public bool IsDownloading(Guid suitcaseId)
        {
            lock (_lock)
            {
                return _downloadingSuitcases.Contains(suitcaseId);
            }
        }

        public void ReportDownloadCompleted(Guid suitcaseId)
        {
            lock (_lock)
            {
                _downloadingSuitcases.Remove(suitcaseId);
            }
            // Publishing happens outside the lock and goes through the UI thread runner, so
            // subscriber code does not run while the lock is held.
            PublishOnUiThread(new SuitcaseProgressUpdateMessage(suitcaseId, true));
        }

        public void ReportDownloadFailed(Guid suitcaseId, string errorMessage)
        {
            lock (_lock)
            {
                _downloadingSuitcases.Remove(suitcaseId);
                // Dictionary.Add throws on a duplicate id, so a second failure for one suitcase
                // needs a ReportDownloadStarted in between, which clears the old error.
                _suitcaseErrors.Add(suitcaseId, errorMessage);
            }
            PublishOnUiThread(new SuitcaseProgressUpdateMessage(suitcaseId, true));
        }

        private void PublishOnUiThread(SuitcaseProgressUpdateMessage message) => _uiThreadRunner.Run(() => _subscribable.Publish(message));

        public void ReportDownloadProgress(Guid suitcaseId, int current, int max)
        {
            //no updates
        }

        public void ReportDownloadStarted(Guid suitcaseId)
        {
            lock (_lock)
            {
                // Removing an error that is not there, or adding an id already in the set, changes
                // nothing and does not throw.
                _suitcaseErrors.Remove(suitcaseId);
                _downloadingSuitcases.Add(suitcaseId);
            }
        }

        public void Subscribe(Action<SuitcaseProgressUpdateMessage> statusChanged) => _subscribable.Subscribe(statusChanged);
    }
}
