/*
 * A WorkManager worker that downloads one suitcase in the background. CreateRequest packs the
 * suitcase id into the request's input data. DoWork reads the id back and builds a download
 * operation from the injected factory. It reports the start, then maps the operation's three
 * outcome callbacks to a status report and a worker result. The services are injected through
 * ViewInjector from the constructor, before WorkManager calls DoWork.
 */
using System;
using Android.Content;
using Android.Graphics;
using AndroidX.Concurrent.Futures;
using Java.Util.Concurrent;
using OneTimeWorkRequest = AndroidX.Work.OneTimeWorkRequest;
using WorkerParameters = AndroidX.Work.WorkerParameters;
using Result = AndroidX.Work.ListenableWorker.Result;
using Data = AndroidX.Work.Data;
using AndroidX.Work;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Android.NG.Home.Offline
{
    public class SuitcaseDownloadService : Worker
    {
        /// <summary>
        /// The key that links CreateRequest's input data with DoWork's lookup; both sides must use
        /// the same key.
        /// </summary>
        private const string SuitcaseIdBundleKey = "se.elberix.flow.ng.SuitcaseId";
        private ISuitcaseDownloadOperationFactory _factory;
        private ISuitcaseStatusManager _statusManager;
        private IThiefViewer _thiefViewer;

        public void Inject(ISuitcaseDownloadOperationFactory downloadOperationFactory,
            ISuitcaseStatusManager statusManager,
            IThiefViewer thiefViewer)
        {
            _factory = downloadOperationFactory;
            _statusManager = statusManager;
            _thiefViewer = thiefViewer;
        }

        public SuitcaseDownloadService(Context context, WorkerParameters workerParams) : base(context, workerParams)
        {
            ViewInjector.Instance.Inject(this);
        }

        public static OneTimeWorkRequest CreateRequest(string suitcaseId)
        {
            var suitcaseIdBundle = new Data.Builder()
                .PutString(SuitcaseIdBundleKey, suitcaseId);

            return OneTimeWorkRequest.Builder.From<SuitcaseDownloadService>()
                .SetInputData(suitcaseIdBundle.Build())
                .Build();
        }

        public override Result DoWork()
        {
            // Guid.Parse throws if the stored string is missing or not a GUID, so requests must
            // come from CreateRequest with a valid id.
            var suitcaseId = Guid.Parse(InputData.GetString(SuitcaseIdBundleKey));

            var download = _factory.Create(suitcaseId);
            _statusManager.ReportDownloadStarted(suitcaseId);
            // The result is only set inside the callbacks, so returning it relies on Run calling
            // one of them before it returns.
            Result result = default;

            download.Run(() =>
            {
                _statusManager.ReportDownloadCompleted(suitcaseId);
                result = Result.InvokeSuccess();
            }, error =>
                {
                    _statusManager.ReportDownloadFailed(suitcaseId, error);
                    result = Result.InvokeFailure();
                },
                () =>
                {
                    _statusManager.ReportDownloadFailed(suitcaseId, string.Empty);
                    _thiefViewer.ShowThief();
                    result = Result.InvokeFailure();
                });
            return result;
        }
    }
}
