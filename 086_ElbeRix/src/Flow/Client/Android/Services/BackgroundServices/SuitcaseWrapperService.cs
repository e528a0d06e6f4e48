/*
 * Renews a suitcase on a thread-pool task and downloads its new contents. The running
 * SuitcaseDownloadOperation is kept in a concurrent dictionary by suitcase id, so CancelDownload
 * can reach it from another thread. During the download the suitcase's contents are cleared. They
 * are replaced by the new contents on success and put back on cancellation or an exception. Status
 * messages go out through the MvvmCross messenger at the start and after a successful download.
 */
using Android.App;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Cirrious.MvvmCross.Plugins.Messenger;
using ElbeRix.Flow.Client.MvvmCross;
using ElbeRix.Flow.Client.MvvmCross.Helpers;
using ElbeRix.Flow.Client.MvvmCross.Services.Interfaces;
using ElbeRix.Flow.Client.Runtime.Suitcases;
using ElbeRix.Framework.Diagnostic;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace ElbeRix.Flow.Client.Android.Services.BackgroundServices
{
    public class SuitcaseWrapperService : ISuitcaseWrapperService
    {
        /// <summary>
        /// Holds an entry only while a download runs; the finally block removes it whatever the
        /// outcome.
        /// </summary>
        ConcurrentDictionary<Guid, SuitcaseDownloadOperation> backgroundDownloads = new ConcurrentDictionary<Guid, SuitcaseDownloadOperation>();

        public void CancelDownload(Guid suitcaseIdentifier)
        {
            // The indexer throws when no download is running for the identifier.
            var operation = backgroundDownloads[suitcaseIdentifier];
            operation.CancelDownload();
        }

        public void DownloadSuitcase(Guid suitcaseIdentifier)
        {
            var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity; 

            UpdateSuitcase(GetById(suitcaseIdentifier));
        }

        private Suitcase GetById(Guid identifier)
        {
            // Single throws if the session holds no suitcase, or more than one, with this
            // identifier.
            return App.Instance.State.RuntimeSession.Suitcases.Single(suitCase => suitCase.Identifier == identifier);
        }

        private void UpdateSuitcase(Suitcase suitcase)
        {
            // DownloadSuitcase returns at once; the renewal and download run on the thread pool.
            System.Threading.Tasks.Task.Run(() =>
            {
                RootTimeMeasurement.Measure(measurement =>
                {
                    var operation = suitcase.Renew();
                // A second download for the same suitcase replaces the tracked operation, so a
                // cancel then reaches only the newer one.
                backgroundDownloads[suitcase.Identifier] = operation;

                //Download new suitcase and replace in model states
                var suitcaseContents = suitcase.ContentsOrNull;
                // The old contents are kept in suitcaseContents so the cancel and exception paths
                // below can restore them.
                suitcase.SetContents(null);

                var downloadDelegate = App.Instance.SuitcaseDownloadDelegates[suitcase.Identifier];
                try
                {
                    var messenger = Mvx.Resolve<IMvxMessenger>();
                    messenger.Publish(new SuitcaseStatusChangedMessage(this, false));

                    var newSuitcaseContents = operation.Download(downloadDelegate, measurement, suitcase.ContentsOrNull?.FillDate);
                    
                    //download has been canceled externally, there is no need to set contents
                    if (operation.CancellationRequested == false)
                    {
                        suitcase.SetContents(newSuitcaseContents);

                        messenger.Publish(new SuitcaseStatusChangedMessage(this, false, true));
                    }
                    else
                        suitcase.SetContents(suitcaseContents);
                }
                catch (Exception)
                {
                    //In case of exceptions we do not want to override an existing suitcase contents with an empty one
                    suitcase.SetContents(suitcaseContents);
                    // A suitcase that had no contents before reports no fill date.
                    downloadDelegate.DownloadFinished(suitcaseContents?.FillDate);
                }
                finally
                {
                    SuitcaseDownloadOperation originalOperation;
                    backgroundDownloads.TryRemove(suitcase.Identifier, out originalOperation);
                }
            });
            });
        }
    }
}
