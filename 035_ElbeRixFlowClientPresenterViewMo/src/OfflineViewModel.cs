/*
 * Backs the offline screen, which shows the offline data status, a list of suitcases and a list of
 * queue groups. The constructor enrols with the offline presenter and starts its initialization,
 * and the presenter then pushes state through the IOfflineView members. The download commands skip
 * suitcases that are already downloading, notify the presenter, and run each download on a
 * thread-pool task. Each task reports start, completion or failure to the status manager.
 * Selecting a queue group goes to the presenter, which can call InitializeQueueView to create a
 * child queue view model and raise OnOpenQueueView. ClosedQueueView unenrols that child and clears
 * it.
 */
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Home.Offline;
using ElbeRix.Flow.Client.Presenter.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class OnOpenBrowserEventArgs : EventArgs
    {
        public string Url { get; }

        public OnOpenBrowserEventArgs(string url)
        {
            Url = url;
        }
    }

    public class OfflineViewModel : ViewModel, IOfflineView
    {
        private readonly IOfflineViewPresenter _presenter;
        private readonly ISuitcaseDownloadOperationFactory _suitcaseFactory;
        private readonly ISuitcaseStatusManager _suitcaseStatusManager;
        private readonly IThiefViewer _thiefViewer;

        private List<Suitcase> _suitcases = new List<Suitcase>();

        private List<QueueGroup> _queueGroups = new List<QueueGroup>();

        private OfflineDataStatus _offlineDataStatus;

        public IReadOnlyCollection<Suitcase> Suitcases
        {
            get => _suitcases;
            set
            {
                _suitcases = value.ToList();
                RaisePropertyChanged(nameof(Suitcases));
            }
        }

        public IReadOnlyCollection<QueueGroup> QueueGroups
        {
            get => _queueGroups;
            set
            {
                _queueGroups = value.ToList();
                RaisePropertyChanged(nameof(QueueGroups));
            }
        }

        public OfflineDataStatus OfflineDataStatus
        {
            get => _offlineDataStatus;
            set
            {
                _offlineDataStatus = value;
                RaisePropertyChanged(nameof(OfflineDataStatus));
            }
        }

        /// <summary>
        /// This is set without a change notification, so InitializeQueueView assigns it before
        /// OfflineQueueViewModel, whose notification makes bindings read both.
        /// </summary>
        public IMaybe<ITransactionStrings> QueueViewTransactionStrings { get; set; } = Actually.No<ITransactionStrings>();

        private IMaybe<OfflineQueueViewModel> _offlineQueueViewModel = Actually.No<OfflineQueueViewModel>();

        public IMaybe<OfflineQueueViewModel> OfflineQueueViewModel
        {
            get => _offlineQueueViewModel;
            set
            {
                _offlineQueueViewModel = value;
                RaisePropertyChanged(nameof(OfflineQueueViewModel));
            }
        }
	
        public OfflineViewModel(IOfflineViewPresenter presenter, ISuitcaseDownloadOperationFactory suitcaseFactory, ISuitcaseStatusManager suitcaseStatusManager, IThiefViewer thiefViewer)
        {
            _presenter = presenter;
            _suitcaseFactory = suitcaseFactory;
            _suitcaseStatusManager = suitcaseStatusManager;
            _thiefViewer = thiefViewer;

            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();

            // Yield wraps the single suitcase in a sequence, so single and bulk downloads share
            // one path.
            _downloadSuitcaseCommand = new Cmd<Suitcase>(suitcase => StartDownloadingSuitcase(suitcase.Yield()));

            // This passes every current suitcase, and StartDownloadingSuitcase drops the ones
            // already downloading.
            _downloadSuitcasesCommand = new Cmd(() => StartDownloadingSuitcase(Suitcases));

            // The command parameter is the group identifier as a string, passed unchanged to the
            // presenter.
            _openQueueModalCommand = new Cmd<string>(group => _presenter.OnQueueGroupSelected.Run(group));
        }

        public ICommand DownloadSuitCaseCmd => _downloadSuitcaseCommand;
        public ICommand DownloadSuitCasesCmd => _downloadSuitcasesCommand;
        public ICommand OpenGroupCmd => _openQueueModalCommand;

        public event EventHandler<OnOpenOfflineQueueViewEventArgs> OnOpenQueueView;

        private readonly Cmd<Suitcase> _downloadSuitcaseCommand;
        private readonly Cmd _downloadSuitcasesCommand;
        private readonly Cmd<string> _openQueueModalCommand;

        private void StartDownloadingSuitcase(IEnumerable<Suitcase> suitcases)
        {
            // The filtered snapshot is taken once, so the presenter and the download loop see the
            // same suitcases. For example, with three suitcases of which one is downloading, the
            // presenter receives two and two tasks start.
            var list = suitcases.Where(s => !s.IsDownloading()).ToList();
            _presenter.OnStartDownloadingSuitcases.Run(list);

            foreach (var suitcase in list)
            {
               // Each download runs on the thread pool, so the command returns without waiting for
               // any download.
               Task.Run(() =>
               {
                   var downloadOperation = _suitcaseFactory.Create(suitcase.Id);

                    _suitcaseStatusManager.ReportDownloadStarted(suitcase.Id);

                   // Run receives three callbacks. The first reports completion. The second
                   // reports failure with the error it is given. The third reports failure with an
                   // empty message and then calls ShowThief on the thief viewer.
                   downloadOperation.Run(() =>
                   {
                        _suitcaseStatusManager.ReportDownloadCompleted(suitcase.Id);
                    }, error =>
                   {
                        _suitcaseStatusManager.ReportDownloadFailed(suitcase.Id, error);
                    }, () =>
                   {
                        _suitcaseStatusManager.ReportDownloadFailed(suitcase.Id, string.Empty);
                        _thiefViewer.ShowThief();
                    });
                });
            }
        }

        #region Implementation of IOfflineView

        void IOfflineView.Initialize(OfflineDataStatus offlineDataStatus, IReadOnlyList<Suitcase> suitcases, IReadOnlyList<QueueGroup> queueGroups)
        {
            OfflineDataStatus = offlineDataStatus;
            Suitcases = suitcases;
            QueueGroups = queueGroups;
        }

        void IOfflineView.UpdateSuitcases(IReadOnlyList<Suitcase> newSuitcases)
        {
            Suitcases = newSuitcases;
        }

        void IOfflineView.UpdateSuitcase(Suitcase suitcase)
        {
            // Suitcases are matched by Id. An unknown Id is ignored without a notification.
            var index = _suitcases.FirstIndexWhere(s => s.Id == suitcase.Id);
            if (index >= 0)
            {
                _suitcases[index] = suitcase;
                RaisePropertyChanged(nameof(Suitcases));
            }
        }

        void IOfflineView.UpdateQueueGroup(QueueGroup queueGroup)
        {
            // Queue groups are compared with Equals on Id(), so two distinct instances of the same
            // group match.
            var index = _queueGroups.FirstIndexWhere(q => q.Id().Equals(queueGroup.Id()));
            if (index >= 0)
            {
                _queueGroups[index] = queueGroup;
                RaisePropertyChanged(nameof(QueueGroups));
            }
        }

        void IOfflineView.InitializeQueueView(IOfflineQueueViewPresenter presenter, ITransactionStrings transactionStrings)
        {
            QueueViewTransactionStrings = transactionStrings.ToSome();
            OfflineQueueViewModel = new OfflineQueueViewModel(presenter).ToSome();

            // The event is raised only after the child view model exists, so handlers can read it
            // from OfflineQueueViewModel.
            OnOpenQueueView?.Invoke(this, new OnOpenOfflineQueueViewEventArgs());
        }

        public void ClosedQueueView()
        {
            // The closed queue view's presenter is released, and clearing to none lets bindings
            // drop the queue view after it closes.
            if (_offlineQueueViewModel.TryGetValue(out var queueViewModel))
                queueViewModel.Unenrol();
            OfflineQueueViewModel = Actually.No<OfflineQueueViewModel>();
        }
        #endregion
    }

    public class OnOpenOfflineQueueViewEventArgs : EventArgs
    {
    }
}
