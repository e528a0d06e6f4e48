/*
 * Drives the offline screen. It inflates the layout and keeps its views in a disposal bag that
 * also serves IViewFinder lookups. It enrols with the offline presenter and receives that
 * presenter's view calls. Initialize builds one recycler list from four adapters: an offline data
 * header, the suitcases, a work header and the queue groups. Later Update calls patch those
 * adapters in place. Suitcase clicks tell the presenter and queue a WorkManager job per suitcase.
 * A queue group click records its id so the transaction dialog can open on that group.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using ElbeRix.Flow.Client.Android.NG.Shared;
using ElbeRix.Flow.Client.Android.NG.Shared.Graphics;
using ElbeRix.Flow.Client.Android.NG.Shared.Listeners;
using ElbeRix.Flow.Client.Android.NG.Shared.Util;
using ElbeRix.Flow.Client.Android.NG.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Shared;
using IOperation = AndroidX.Work.IOperation;
using OneTimeWorkRequest = AndroidX.Work.OneTimeWorkRequest;
using WorkManager = AndroidX.Work.WorkManager;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Android.NG.Home.Offline
{
    public class OfflineFragment : Fragment, IViewFinder, IOfflineView, ISuitcaseClickListener,
        IQueueGroupClickListener
    {
        ViewDisposalBag _bag;
        SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();
        IOfflineViewPresenter _presenter;
        IOfflineViewStrings _offlineViewStrings;
        IDateTimeStrings _dateTimeStrings;
        SuitcasesRecyclerViewAdapter _suitcasesAdapter;
        IIconResolver _iconResolver;
        QueueGroupsRecyclerViewAdapter _pendingWorkAdapter;
        private IMaybe<string> _latestGroup = Actually.No<string>();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.offline_fragment, null);
            // The bag is created before the recycler view lookup, because IViewFinder.GetView
            // reads views from it and yields null while it is unset.
            _bag = new ViewDisposalBag(view);
            RecyclerView.SetLayoutManager(new AndroidX.RecyclerView.Widget.LinearLayoutManager(Context));

            ViewInjector.Instance.Inject(this);

            return view;
        }

        public void Inject(IOfflineViewPresenter presenter, IIconResolver iconResolver,
            IOfflineViewStrings offlineViewStrings, IDateTimeStrings dateTimeStrings)
        {
            // The unenroller is held so OnDestroy can detach this view from the presenter again.
            _presenterUnenroller.Put(presenter.Enrol(this));
            _presenter = presenter;
            _iconResolver = iconResolver;
            _offlineViewStrings = offlineViewStrings;
            _dateTimeStrings = dateTimeStrings;

            // Fields are assigned before OnInitialize starts, so view calls that result from it
            // can already use the strings and icon resolver.
            _presenter.OnInitialize.Start();
        }

        public void Initialize(OfflineDataStatus offlineDataStatus, IReadOnlyList<Suitcase> suitcases,
            IReadOnlyList<QueueGroup> queueGroups)
        {
            _suitcasesAdapter =
                new SuitcasesRecyclerViewAdapter(suitcases, _iconResolver, _offlineViewStrings, _dateTimeStrings, this);

            _pendingWorkAdapter = new QueueGroupsRecyclerViewAdapter(_iconResolver, queueGroups, this);

            // Headers read the adapter fields at call time. For example, with zero suitcases and
            // two queue groups, only the work header and two group rows appear. The download-all
            // button delegates to the suitcases adapter.
            RecyclerView
                .SetAdapter(new CompositeRecyclerViewAdapter(new OfflineDataSegmentHeaderAdapter(
                    _offlineViewStrings.MyOfflineData, () => _suitcasesAdapter.ItemCount > 0,
                    () => _suitcasesAdapter.StartDownloadAll()), _suitcasesAdapter,
                    new OfflineViewSegmentHeaderAdapter(
                        _offlineViewStrings.MyWork,
                        () => _pendingWorkAdapter.ItemCount > 0
                    ), _pendingWorkAdapter).ToRealAdapter());
        }

        public void InitializeQueueView(IOfflineQueueViewPresenter presenter,
            ITransactionStrings transactionStrings)
        {
            // The dialog receives the most recently clicked group id, or none if no group was
            // clicked yet. Its refresh callback goes back to the presenter.
            TransactionDialogSheet.NewInstance(presenter, _latestGroup, group =>
            {
                _presenter?.OnRequestRefreshGroup.Start(group);
                
            }, transactionStrings).Show(ParentFragmentManager, "queue_view_dialog_fragment");
        }

        public void OnSuitcaseClicked(Suitcase suitcase)
        {
            // A suitcase already downloading is ignored, so a second tap does not queue a
            // duplicate job.
            if (suitcase.IsDownloading())
                return;

            _presenter.OnStartDownloadingSuitcase.Start(suitcase);
            EnqueueDownload(suitcase);
        }

        public void OnQueueGroupClicked(QueueGroup queueGroup)
        {
            _latestGroup = queueGroup.Id().ToSome();
            _presenter.OnQueueGroupSelected.Start(queueGroup.Id());
        }

        /// <summary>
        /// Only suitcases not already downloading are passed on. For example, with three suitcases
        /// of which one is downloading, two are reported to the presenter and two jobs are queued.
        /// </summary>
        public void OnDownloadAllClicked(IReadOnlyList<Suitcase> suitcases)
        {
            var suitcasesToDownload = suitcases.Where(s => !s.IsDownloading()).ToList();
            _presenter.OnStartDownloadingSuitcases.Start(suitcasesToDownload);
            foreach (var suitcase in suitcasesToDownload)
            {
                EnqueueDownload(suitcase);
            }
        }

        /// <summary>
        /// These update methods rely on Initialize having created the adapters first.
        /// </summary>
        public void UpdateSuitcases(IReadOnlyList<Suitcase> newSuitcases)
        {
            _suitcasesAdapter.UpdateSuitcases(newSuitcases);
        }

        public void UpdateSuitcase(Suitcase suitcase)
        {
            _suitcasesAdapter.Update(suitcase);
        }

        public void UpdateQueueGroup(QueueGroup queueGroup)
        {
            _pendingWorkAdapter.UpdateQueueGroup(queueGroup);
        }

        /// <summary>
        /// The bag is disposed before base.OnDestroy, and the presenter is unenrolled last.
        /// </summary>
        public override void OnDestroy()
        {
            _bag?.Dispose();

            base.OnDestroy();

            _presenterUnenroller.Do(u => u.Unenrol());
        }

        TView IViewFinder.GetView<TView>(int id)
        {
            return _bag?.GetView<TView>(id);
        }

        AndroidX.RecyclerView.Widget.RecyclerView RecyclerView => this.RecyclerView(Resource.Id.recycler_view);

        /// <summary>
        /// Each suitcase id is sent as a string in the work request input and parsed back by the
        /// worker.
        /// </summary>
        private IOperation EnqueueDownload(Suitcase suitcase)
        {
            var downloadRequest = SuitcaseDownloadService.CreateRequest(suitcase.Id.ToString());

            return WorkManager.GetInstance(Context)
                .Enqueue(downloadRequest);
        }
    }
}
