/*
 * A suitcase download operation whose Run only ever reports the fixed error "Offline data set not
 * found" through onError, never calling onCompleted or onThief.
 */
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using System;

namespace ElbeRix.Flow.Client.Presenter.Impl.Home.Offline
{
    internal class NullSuitcaseDownloadOperation : ISuitcaseDownloadOperation
    {
        public void Run(Action onCompleted, Action<string> onError, Action onThief)
        {
            onError("Offline data set not found");
        }
    }
}
