/*
 * Shows offline data as one scrolling list with two headed segments: downloadable suitcases, then
 * queued work groups. On view creation the fragment inflates its layout, keeps it in a disposal
 * bag for view lookup, and asks the injector for its presenter and services. Inject enrols with
 * the presenter and starts its initialization, and Initialize builds the segment adapters from the
 * data it receives. Row clicks come back here and become presenter commands, plus one started
 * SuitcaseDownloadService per suitcase. Later updates go through the Update methods, and OnDestroy
 * disposes the views and unenrols.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using ElbeRix.Flow.Client.Android.MVP.Shared;
using ElbeRix.Flow.Client.Android.MVP.Shared.Graphics;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util;
using ElbeRix.Flow.Client.Android.MVP.Shared.Util.Recycler;
using ElbeRix.Flow.Client.Android.MVP.Shared.Views;
using ElbeRix.Flow.Client.Presenter;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;
using AndroidX.Fragment.App;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace ElbeRix.Flow.Client.Android.MVP.Home.Offline {
    public class OfflineFragment : Fragment,
        IViewFinder,
        IOfflineView,
    ISuitcaseClickListener,
        IQueueGroupClickListener {
        private ViewDisposalBag _bag;
        /// <summary>
        /// Holds the unenroller returned by Enrol; OnDestroy runs it through Do.
        /// </summary>
        private readonly SingleUse<Unenroller> _presenterUnenroller = new SingleUse<Unenroller>();
        private IOfflineViewPresenter _presenter;
        private IOfflineViewStrings _offlineViewStrings;
        private IDateTimeStrings _dateTimeStrings;
        private SuitcasesRecyclerViewAdapter _suitcasesAdapter;
        private IIconResolver _iconResolver;
        private QueueGroupsRecyclerViewAdapter _pendingWorkAdapter;
        /// <summary>
        /// Id of the last queue group the user tapped, empty until a tap; it is handed to the
        /// transaction sheet in InitializeQueueView.
        /// </summary>
        private IMaybe<string> _latestGroup = Actually.No<string>();

        public override View OnCreateView(
            LayoutInflater inflater,
            ViewGroup container,
            Bundle savedInstanceState) {
            var view = inflater.Inflate(Resource.Layout.Fragment_OfflineData, null);
            _bag = new ViewDisposalBag(view);
            // RecyclerView is found through IViewFinder, which reads from _bag, so _bag must be
            // assigned first.
            RecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            ViewInjector.Instance.Inject(this);
            return view;
        }

        public void Inject(
            IOfflineViewPresenter presenter,
            IIconResolver iconResolver,
            IOfflineViewStrings offlineViewStrings,
            IDateTimeStrings dateTimeStrings) {
            _presenterUnenroller.Put(presenter.Enrol(this));
            _presenter = presenter;
            _iconResolver = iconResolver;
            _offlineViewStrings = offlineViewStrings;
            _dateTimeStrings = dateTimeStrings;
            // Started only after every service is stored, since Initialize uses the icon resolver
            // and strings to build its adapters.
            _presenter.OnInitialize.Start();
        }

        public void Initialize(
            OfflineDataStatus offlineDataStatus,
            IReadOnlyList<Suitcase> suitcases,
            IReadOnlyList<QueueGroup> queueGroups) {
            // The Update methods go through these adapter fields, so they take effect only after
            // Initialize has run.
            _suitcasesAdapter = new SuitcasesRecyclerViewAdapter(
                suitcases,
                _iconResolver,
                _offlineViewStrings,
                _dateTimeStrings,
                this);
            _pendingWorkAdapter = new QueueGroupsRecyclerViewAdapter(_iconResolver, queueGroups, this);

            // Segments are stacked as header, suitcases, header, work. Each header's lambda reads
            // its adapter's count at query time, so with no suitcases the first header reports
            // zero rows and the list starts at the work header.
            RecyclerView.SetAdapter(
                new CompositeRecyclerViewAdapter(
                        new OfflineDataSegmentHeaderAdapter(
                            _offlineViewStrings.MyOfflineData,
                            () => _suitcasesAdapter.ItemCount > 0,
                            () => _suitcasesAdapter.StartDownloadAll()),
                        _suitcasesAdapter,
                        new OfflineViewSegmentHeaderAdapter(
                            _offlineViewStrings.MyWork,
                            () => _pendingWorkAdapter.ItemCount > 0),
                        _pendingWorkAdapter)
                    .ToRealAdapter());
        }

        /// <summary>
        /// Opens the transaction sheet for the last tapped group; its refresh callback forwards a
        /// group to the presenter only when one is present.
        /// </summary>
        public void InitializeQueueView(
            IOfflineQueueViewPresenter presenter,
            ITransactionStrings transactionStrings) {
            var fragment = TransactionDialogSheet.NewInstance(
                presenter,
                _latestGroup,
                group => { _presenter?.OnRequestRefreshGroup.Start(group); },
                transactionStrings);
            fragment.Show(ParentFragmentManager, "queue_view_dialog_fragment");
        }

        /// <summary>
        /// The presenter is told first, then a download service is started with the suitcase id as
        /// a string extra.
        /// </summary>
        public void OnSuitcaseClicked(Suitcase suitcase) {
            _presenter.OnStartDownloadingSuitcase.Start(suitcase);

            var intent = new global::Android.Content.Intent(
                Activity,
                typeof(SuitcaseDownloadService));
            intent.PutExtra("se.elberix.flow.ng.SuitcaseId", suitcase.Id.ToString());
            Activity.StartService(intent);
        }

        public void OnQueueGroupClicked(QueueGroup queueGroup) {
            _latestGroup = queueGroup.Id().ToSome();
            _presenter.OnQueueGroupSelected.Start(queueGroup.Id());
        }

        /// <summary>
        /// Suitcases already downloading are dropped, so neither the presenter nor the service gets
        /// them twice: with three suitcases and one downloading, two intents are sent.
        /// </summary>
        public void OnDownloadAllClicked(IReadOnlyList<Suitcase> suitcases) {
            var suitcasesToDownload = suitcases
                .Where(s => !s.IsDownloading())
                .ToList();
            _presenter.OnStartDownloadingSuitcases.Start(suitcasesToDownload);
            foreach (var suitcase in suitcasesToDownload) {
                var intent = new global::Android.Content.Intent(
                    Context,
                    typeof(SuitcaseDownloadService));
                intent.PutExtra("se.elberix.flow.ng.SuitcaseId", suitcase.Id.ToString());
                Context.StartService(intent);
            }
        }

        public void UpdateSuitcases(IReadOnlyList<Suitcase> newSuitcases) {
            _suitcasesAdapter.UpdateSuitcases(newSuitcases);
        }

        public void UpdateSuitcase(Suitcase suitcase) {
            _suitcasesAdapter.Update(suitcase);
        }

        public void UpdateQueueGroup(QueueGroup queueGroup) {
            _pendingWorkAdapter.UpdateQueueGroup(queueGroup);
        }

        private RecyclerView RecyclerView => ViewFinderExtensions.RecyclerView(this, Resource.Id.offlineDataRecyclerView);

        /// <summary>
        /// Views are disposed first and the presenter is unenrolled last, after base teardown.
        /// </summary>
        public override void OnDestroy() {
            _bag?.Dispose();
            base.OnDestroy();
            _presenterUnenroller.Do(unenroll => unenroll.Unenrol());
        }

        /// <summary>
        /// Routes view lookups through the disposal bag that holds the inflated layout.
        /// </summary>
        TView IViewFinder.View<TView>(int id) => _bag.View<TView>(id);
    }
}
